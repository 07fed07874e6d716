/*
 * Writes acquisition results as tab-separated text files into a new folder named by the time it
 * was created. Init must run first: it creates the folder and writes Acquisition.txt with the date
 * and comment. AddChannel opens one file per module and channel, writes the module, channel and
 * sensor context, and keeps the writer and number format under the key "serial-channel". SaveData
 * appends timed measurements to that file, and SaveAcqError appends to a per-module log opened on
 * first use. The writers stay open between calls until Close closes all of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

using Lansavik.Hardware;
using Lansavik.Hardware.CodeConverter;

namespace Lansavik.Applications.Evolution
{
    public class SaveTextAcquisition
    {
        /// <summary>
        /// Init sets this to the full path of the created folder, and every file name is built as
        /// this path plus a backslash and the file name.
        /// </summary>
        private string storagePath;
        /// <summary>
        /// When true, each data line gets a third column holding the point's status.
        /// </summary>
        private bool fileFormatWithStatus;

        /// <summary>
        /// acqFiles and stringFormat are keyed by "serial-channel", while errorFiles is keyed by
        /// module serial number alone.
        /// </summary>
        private Dictionary<string, TextWriter> acqFiles;
        private Dictionary<string, TextWriter> errorFiles;
        private Dictionary<string, string> stringFormat;

        public SaveTextAcquisition()
        {
            storagePath = "";
            fileFormatWithStatus = false;
            acqFiles = new Dictionary<string, TextWriter>();
            errorFiles = new Dictionary<string, TextWriter>();
            stringFormat = new Dictionary<string, string>();
        }

        public void Init(string storagePath, string comment, bool fileFormatWithStatus)
        {
            TextWriter file = null;

            this.fileFormatWithStatus = fileFormatWithStatus;
            
            // Create directory
            DirectoryInfo directory = Directory.CreateDirectory(Path.Combine(storagePath, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")));
            // The folder name is the local time to the second. CreateDirectory does not fail if
            // the folder exists, so two Init calls within the same second share a folder.
            this.storagePath = directory.FullName;

            // Context
            file = new StreamWriter(this.storagePath + "\\" + "Acquisition" + ".txt", false, Encoding.Default);

            file.WriteLine("[Acquisition]");
            file.WriteLine("Date\t" + DateTime.Now);
            file.WriteLine("Comment\t" + comment);

            file.Flush();
            file.Close();
        }

        public void AddChannel(int channelNumber, ModuleInformationBase moduleInfo, string stringFormat)
        {
            TextWriter file = new StreamWriter(storagePath + "\\" + moduleInfo.SerialNumber + "-" + channelNumber +
                                               ".txt", false, Encoding.Default);

            // Dictionary.Add throws if the same module and channel is added twice, after the
            // writer has already been opened.
            acqFiles.Add(moduleInfo.SerialNumber + "-" + channelNumber, file);
            this.stringFormat.Add(moduleInfo.SerialNumber + "-" + channelNumber, stringFormat);

            // Save channel context
            SaveChannelContext(file, channelNumber, moduleInfo);
        }

        public DateTime SaveData(AcquisitionData data, DateTime Date_Time)
        {
            double tickMultiplier; // Convert rate to tick equivalence. 
            string decimalSeparator;
            // Throws KeyNotFoundException if AddChannel was not called for this module and
            // channel.
            TextWriter file = acqFiles[data.SerialNumber + "-" + data.ChannelNumber];
            string stringFormat = this.stringFormat[data.SerialNumber + "-" + data.ChannelNumber];
            // The current culture's decimal separator goes between seconds and fractional seconds,
            // so timestamps use the same separator as the measurement values.
            decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // One tick is 100 ns, so ticks per sample is 10^7 / rate. For example, at 1000 Hz
            // tickMultiplier is 10000 ticks, which is 1 ms.
            tickMultiplier = 1 / data.Rate / 0.0000001; // 10^7 / rate
            // The first point is stamped Index + 1 samples after the passed time. For example,
            // Index 4 at 1000 Hz adds 5 × 10000 = 50000 ticks (5 ms), and the cast drops any
            // fractional tick.
            Date_Time = Date_Time.AddTicks((long)((data.Index + 1) * tickMultiplier));

            if (fileFormatWithStatus)
            {
                foreach (AcquisitionPoint point in data.AcquisitionPoints)
                {
                    // Each line holds the date, a tab, the time with six fractional digits, then
                    // the measurement in the channel's format string, then the status.
                    file.WriteLine(Date_Time.ToString("yyyy-MM-dd\tHH:mm:ss" + decimalSeparator + "ffffff") + "\t" + point.Measurement.ToString(stringFormat) + "\t" + point.Status);
                    // Each later point is one truncated interval later, so rounding error from a
                    // non-integer tickMultiplier adds up over a block.
                    Date_Time = Date_Time.AddTicks((long)tickMultiplier);
                }
            }
            else
            {
                foreach (AcquisitionPoint point in data.AcquisitionPoints)
                {
                    file.WriteLine(Date_Time.ToString("yyyy-MM-dd\tHH:mm:ss" + decimalSeparator + "ffffff") + "\t" + point.Measurement.ToString(stringFormat));
                    Date_Time = Date_Time.AddTicks((long)tickMultiplier);
                }
            }
            // The returned time is one interval past the last written point.
            return Date_Time;
        }

        public void SaveAcqError(string moduleSerialNumber, string error)
        {
            TextWriter writer;
            
            // The log is created on the first error for a module and overwrites any earlier file
            // of that name.
            if (!errorFiles.ContainsKey(moduleSerialNumber))
            {
                writer = new StreamWriter(storagePath + "\\" + moduleSerialNumber + "-" + "Log.txt", false, Encoding.Default);
                errorFiles.Add(moduleSerialNumber, writer);
            }

            TextWriter file = errorFiles[moduleSerialNumber];
            file.WriteLine(DateTime.Now.ToString() + "\t" + error);
        }

        public void Close()
        {
            // Each writer is closed inside its own try, so one failure does not stop the others
            // from closing.
            foreach (var item in acqFiles)
            {
                try
                {
                    item.Value.Close();
                }
                catch
                {
                }
            }

            foreach (var item in errorFiles)
            {
                try
                {
                    item.Value.Close();
                }
                catch
                {
                }
            }
        }

        private void SaveChannelContext(TextWriter file, int channelNumber, ModuleInformationBase information)
        {
            Converter converter = Converter.GetServer();

            // Module context
            file.WriteLine("[" + "Context" + "]");
            file.WriteLine("Date" + "\t" + DateTime.Now.ToString());
            file.WriteLine();
            file.WriteLine("[" + "Module" + "]");
            file.WriteLine("SerialNumber" + "\t" + information.SerialNumber);
            file.WriteLine("Model" + "\t" + information.Model);
            file.WriteLine("Config" + "\t" + information.Config);
            file.WriteLine("ManufactureDate" + "\t" + information.ManufactureDate);
            file.WriteLine("CalibrationDate" + "\t" + information.ServicingDate);
            file.WriteLine("ControllerVersion" + "\t" + information.Versions["Controller"]);
            file.WriteLine("FirmwareVersion" + "\t" + information.Versions["Embedded"]);
            file.WriteLine("HardwareVersion" + "\t" + information.Versions["Hardware"]);
            file.WriteLine();

            // Channel context
            var channelInformation = information.Channels[channelNumber - 1];
            // The channel lookup above uses channelNumber - 1 because Channels is indexed from
            // zero while channel numbers start at 1.
            file.WriteLine("[" + "Channel" + "]");
            file.WriteLine("Id" + "\t" + channelInformation.Number);
            file.WriteLine("AcquisitionRate(Hz)" + "\t" + channelInformation.Rate);
            file.WriteLine("LowPassFilterFrequency(Hz)" + "\t" + channelInformation.LowPass);
            // Unit names come from the converter's unit table, indexed by the channel's unit.
            file.WriteLine("Offset(" + converter.Data.Unit[channelInformation.Unit].Name + ")" + "\t" + channelInformation.Offset);
            file.WriteLine("Unit" + "\t" + converter.Data.Unit[channelInformation.Unit].Name);
            file.WriteLine();

            // Sensor context
            Sensor sensor = channelInformation.Sensor;
            file.WriteLine("[" + "Sensor" + "]");
            file.WriteLine("SerialNumber" + "\t" + sensor.SerialNumber);
            file.WriteLine("Model" + "\t" + sensor.Model);
            file.WriteLine("CalibrationDate" + "\t" + sensor.ServicingDate);
            file.WriteLine("Phenomenon" + "\t" + converter.Data.Phenomenon[sensor.Phenomenon]);
            file.WriteLine("AlgorithmUnit" + "\t" + converter.Data.Unit[sensor.Unit].Name);
            file.WriteLine("MinCalibrationRange(" + converter.Data.Unit[sensor.Unit].Name + ")" + "\t" + sensor.MinCalibrationRange);
            file.WriteLine("MaxCalibrationRange(" + converter.Data.Unit[sensor.Unit].Name + ")" + "\t" + sensor.MaxCalibrationRange);
            file.WriteLine("AlgorithmType" + "\t" + sensor.AlgorithmType);
            // The coefficient count is written first so a reader knows how many Coefficient lines
            // follow.
            file.WriteLine("CoefficientsLength" + "\t" + sensor.Coefficients.Length);
            // Sensor coefficients
            for (int i = 0; i < sensor.Coefficients.Length; i++)
            {
                file.WriteLine("Coefficient" + i + "\t" + sensor.Coefficients[i].Value);
            }
            file.WriteLine();
            // The [Data] header ends the context, and SaveData appends its measurement lines after
            // it.
            file.WriteLine("[" + "Data" + "]");

            file.Flush();
        }
    }
}
