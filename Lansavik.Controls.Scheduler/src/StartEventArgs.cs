/*
 * Carries a start request's settings to event handlers: whether the run is infinite and, if not,
 * its finite duration, both fixed at construction and read-only afterward.
 */
using System;

namespace Lansavik.Controls.Scheduler
{
    public class StartEventArgs : EventArgs
    {
        //variables
        private bool pInfinite;
        private TimeSpan pFiniteDuration;
        
        //constructor
        public StartEventArgs(bool infinite, TimeSpan finiteDuration)
        {
            this.pInfinite = infinite;
            this.pFiniteDuration = finiteDuration;
        }

        //properties
        public bool Infinite
        {
            get { return pInfinite; }
        }

        /// <summary>
        /// Holds the value passed in even when Infinite is true, so handlers must check Infinite
        /// first.
        /// </summary>
        public TimeSpan FiniteDuration
        {
            get { return pFiniteDuration; }
        }
    }

    //delegate event
    public delegate void StartEventEventHandler(object sender, StartEventArgs e);
}
