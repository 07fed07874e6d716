/*
 * Event data that carries one Sensor, stored in a private field and read or replaced through a
 * plain property.
 */
using System;
using Lansavik.Hardware;

namespace Lansavik.Controls.SensorConfiguration
{
    public class NewSensor : EventArgs
    {
        private Sensor sensor;

        public Sensor Sensor
        {
            get
            {
                return this.sensor;
            }
            set
            {
                this.sensor = value;
            }
        }
    }
}
