/*
 * Drives a multimeter over a USB HID-to-UART link with a line-based text protocol: each command
 * goes out with CR LF, and xfer reads the single reply and removes its trailing CR LF. Measurement
 * calls send a query and parse the reply as a number, while the Set and Get calls send settings
 * queries and mostly treat a reply of 'OK' as success. Resolution and SampleRate are kept locally
 * because together they size the device read timeout, so the calls that send or read a resolution
 * or sample rate also assign these properties.
 */
namespace WelsaTia.Model
{
    using WelsaTia.Enums;
    using System;

    public class DMM501Device
    {
        private UsbHidDevice device;
        /// <summary>
        /// Lists of selectable resolutions and sample rates; nothing in this class checks values
        /// against them.
        /// </summary>
        public static double[] Resolutions = new double[]{ 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001, 0.000001 };
        public static double[] SampleRates = new double[] { 
           2.5, 5.0, 10.0, 15.0, 25.0, 30.0, 50.0, 60.0, 100.0, 500.0, 1000.0, 2000.0, 3750.0, 7500.0, 15000.0, 30000.0 };
        /// <summary>
        /// Range names as text; the resistance names use an R suffix, the suffix ResistanceResult
        /// reads as ohms.
        /// </summary>
        public static string[] VoltageRanges = new string[]{ "AUTO", "250V", "100V", "10V", "1V", "100mV" };

        public static string[] CurrentRanges = new string[]
        {
            "AUTO", "3A", "1A", "100mA", "10mA", "1mA", "100uA", "10uA"
        };

        public static string[] ResistanceRanges = new string[]
        {
            "AUTO", "1MR", "100kR", "10kR", "1kR", "100R", "1R"
        };

        /// <summary>
        /// Start values for the timeout calculation; field initializers do not run the property
        /// setters, so the read timeout stays at the 50 set in the constructor until Resolution or
        /// SampleRate is assigned.
        /// </summary>
        private double _resolution = 0.001;
        private double _sampleRate = 2000.0;
        private const string SuccessStr = "OK";
        private const string OffStr = "Off";
        private const string OnStr = "On";
        /// <summary>
        /// Measurement type names for Config, which inserts one between 'MEAS:' and '?'.
        /// </summary>
        public const string CurrentACStr = "CURRent:AC";
        public const string CurrentDCStr = "CURRent:DC";
        public const string FResistanceStr = "FRESistance";
        public const string ResistanceStr = "RESistance";
        public const string VoltageACStr = "VOLTage:AC";
        public const string VoltageDCStr = "VOLTage:DC";
        public string IDN { get; private set; }

        /// <summary>
        /// Assigning either property immediately recomputes the device read timeout through
        /// GetTimeout.
        /// </summary>
        public double SampleRate
        {
            get { return this._sampleRate; }
            set
            {
                this._sampleRate = value;
                this.RefreshTimeout();
            }
        }
        public double Resolution
        {
            get { return this._resolution; }
            set
            {
                this._resolution = value;
                this.RefreshTimeout();
            }
        }
        /// <summary>
        /// Order matters: timeouts and UART settings are applied and the UART enabled before
        /// anything is sent, the first flush drops stale bytes so the *IDN? reply is the first
        /// thing read, and the second flush clears anything left after it.
        /// </summary>
        public DMM501Device(UsbHidDevice dev)
        {
            this.device = dev;
            this.device.ReadTimeOut = 50u;
            this.device.WriteTimeOut = 50u;
            this.device.SetConfig(new WelsaTia.Lib.UartConfig(115200u));
            this.device.UartEnable = true;
            this.device.Flush();
            this.IDN = this.xfer("*IDN?");
            this.device.Flush();
        }

        private bool CheckDevice()
        {
            return (this.device != null);
        }

        /// <summary>
        /// Sends one command and returns one reply read by ReadString, which reads until a short
        /// chunk or the read timeout, so the timeout must be long enough for the meter to answer. A
        /// write of zero bytes throws; an empty reply comes back as an empty string, not an error.
        /// </summary>
        public string xfer(string cmd)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            if (this.device.WriteString(cmd + "\r\n") == 0)
            {
                throw new Exception("USB HID Device Write Command Fail");
            }
            string str = this.device.ReadString();
            // Only one trailing CR LF is removed; any other whitespace stays part of the reply.
            if (str.EndsWith("\r\n"))
            {
                str = str.Remove(str.Length - 2, 2);
            }
            return str;
        }

        /// <summary>
        /// Resolution is set from the text before sending, so the longer read timeout a fine
        /// resolution needs is in force while xfer waits; text that does not parse is still sent
        /// but leaves Resolution unchanged. The query is 'MEAS:CURR:AC?', the range text, a comma
        /// and the resolution, and the reply must be a plain number.
        /// </summary>
        public double MeasureCurrentAC(CurrentRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:CURR:AC?" + EnumHelper.GetString(range) + "," + resolution);
            // Only parse errors are wrapped here, with the raw reply attached; errors raised by
            // xfer pass straight out.
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure Current AC Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        /// <summary>
        /// Same steps as MeasureCurrentAC, with the DC query.
        /// </summary>
        public double MeasureCurrentDC(CurrentRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:CURR:DC?" + EnumHelper.GetString(range) + "," + resolution);
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure Current DC Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        /// <summary>
        /// Same pattern as the current measurements, with the 'MEAS:FRES?' query and resistance
        /// range text.
        /// </summary>
        public double MeasureFResistance(ResistanceRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:FRES?" + EnumHelper.GetString(range) + "," + resolution);
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure FResistance Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        public double MeasureResistance(ResistanceRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:RES?" + EnumHelper.GetString(range) + "," + resolution);
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure Resistance Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        public double MeasureVoltageAC(VoltageRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:VOLT:AC?" + EnumHelper.GetString(range) + "," + resolution);
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure Voltage AC Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        public double MeasureVoltageDC(VoltageRangeEnums range, string resolution)
        {
            if (!this.CheckDevice())
            {
                throw new Exception("USB HID Device is unavailable");
            }
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            string str = this.xfer("MEAS:VOLT:DC?" + EnumHelper.GetString(range) + "," + resolution);
            try
            {
                return double.Parse(str);
            }
            catch (Exception exception)
            {
                throw new Exception("[Measure Voltage DC Fail,Rx[" + str + "]]:" + exception.Message);
            }
        }

        /// <summary>
        /// Generic form of the measure queries: measureType goes in as given, so VoltageDCStr
        /// yields 'MEAS:VOLTage:DC?' followed by range and resolution. Returns true only when the
        /// reply is exactly 'OK'.
        /// </summary>
        public bool Config(string measureType, string range, string resolution)
        {
            double num = 0.0;
            if (double.TryParse(resolution, out num))
            {
                this.Resolution = num;
            }
            return (this.xfer("MEAS:" + measureType + "?" + range + "," + resolution) == SuccessStr);
        }

        /// <summary>
        /// Read timeout = points for the resolution × 1000 / SampleRate + 50, truncated to uint. At
        /// the start values, 0.001 gives 400 points, 400 × 1000 / 2000 = 200, plus 50 = 250; at
        /// resolution 1.0 and rate 2000 it is 1 × 1000 / 2000 + 50 = 50.5, giving 50.
        /// </summary>
        public uint GetTimeout()
        {
            return (uint)((this.Resolution2Point(this.Resolution) * 1000.0) / this.SampleRate + 50.0);
        }

        /// <summary>
        /// Either of two success texts counts as the buffer setting being accepted.
        /// </summary>
        public bool SetBuffer(bool isOn)
        {
            string str = OnStr;
            if (!isOn)
            {
                str = OffStr;
            }
            string response = this.xfer("SENSe:BUFFer " + str);
            return ((response == SuccessStr) || (response == "Save Buffer Status Success"));
        }

        /// <summary>
        /// Current range, delay and resolution are queried under the DC setting; the range reply is
        /// converted by EnumHelper.
        /// </summary>
        public CurrentRangeEnums GetCurrentRange()
        {
            return EnumHelper.FromCurrentString(this.xfer("SENS:CURR:DC:RANG?"));
        }

        public string GetCurrentDelay()
        {
            return this.xfer("SENS:CURR:DC:DEL?");
        }

        /// <summary>
        /// A reply that does not parse becomes 0, and that 0 is still stored in Resolution, which
        /// Resolution2Point maps to its largest count, 2000, and so to the longest read timeout.
        /// </summary>
        public double GetCurrentResolution()
        {
            double num;
            if (!double.TryParse(this.xfer("SENS:CURR:DC:RES?"), out num))
            {
                num = 0.0;
            }
            this.Resolution = num;
            return num;
        }

        public double GetResistanceResolution()
        {
            double num;
            if (!double.TryParse(this.xfer("SENS:RES:RES?"), out num))
            {
                num = 0.0;
            }
            this.Resolution = num;
            return num;
        }

        /// <summary>
        /// The reply carries an 'sps' suffix that is removed before parsing; if parsing fails, the
        /// previously stored rate is returned and the timeout is left as is.
        /// </summary>
        public double GetSampleRate()
        {
            string str = this.xfer("SENSe:SRATe?").Replace("sps", "");
            double num = 0.0;
            if (double.TryParse(str, out num))
            {
                this.SampleRate = num;
            }
            return this.SampleRate;
        }

        public ResistanceRangeEnums GetResistanceRange()
        {
            return EnumHelper.FromResistanceString(this.xfer("SENS:RES:RANG?"));
        }

        public string GetResistanceDelay()
        {
            return this.xfer("SENS:RES:DEL?");
        }

        public VoltageRangeEnums GetVoltageRange()
        {
            return EnumHelper.FromVoltageString(this.xfer("SENS:VOLT:DC:RANG?"));
        }

        public double GetVoltageResolution()
        {
            double num;
            if (!double.TryParse(this.xfer("SENS:VOLT:DC:RES?"), out num))
            {
                num = 0.0;
            }
            this.Resolution = num;
            return num;
        }

        public string GetVoltageDelay()
        {
            return this.xfer("SENS:VOLT:DC:DEL?");
        }

        /// <summary>
        /// Exact, case-sensitive match on 'On'; any other reply counts as off.
        /// </summary>
        public bool IsBufferOn()
        {
            return this.xfer("SENSe:BUFFer?").Equals(OnStr);
        }

        private void RefreshTimeout()
        {
            this.device.ReadTimeOut = this.GetTimeout();
        }

        /// <summary>
        /// Maps a resolution to a point count by upper bounds checked from finest to coarsest; for
        /// example 0.00005 fails the 0.00001 test and passes the 0.0001 test, giving 800. Anything
        /// above 0.1 gives 1, and zero or negatives give 2000.
        /// </summary>
        public int Resolution2Point(double resolution)
        {
            if (resolution <= 0.000001)
            {
                return 2000;
            }
            if (resolution <= 0.00001)
            {
                return 1200;
            }
            if (resolution <= 0.0001)
            {
                return 800;
            }
            if (resolution <= 0.001)
            {
                return 400;
            }
            if (resolution <= 0.01)
            {
                return 80;
            }
            if (resolution <= 0.1)
            {
                return 40;
            }
            return 1;
        }

        /// <summary>
        /// The delay setters send the integer as is and succeed only on an 'OK' reply.
        /// </summary>
        public bool SetCurrentDelay(int millisecond)
        {
            return (this.xfer($"SENS:CURR:DC:DEL {millisecond}") == SuccessStr);
        }

        public bool SetResistanceDelay(int millisecond)
        {
            return (this.xfer($"SENS:RES:DEL {millisecond}") == SuccessStr);
        }

        /// <summary>
        /// The rate is written with default double formatting for the current culture; on either
        /// accepted reply the stored rate and timeout are updated, otherwise both are left alone.
        /// </summary>
        public bool SetSampleRate(double sampleRate)
        {
            string str = this.xfer($"SENSe:SRATe {sampleRate}");
            if ((str == SuccessStr) || (str == "Save SampleRate Success"))
            {
                this.SampleRate = sampleRate;
                this.RefreshTimeout();
                return true;
            }
            return false;
        }

        public bool SetVoltageDelay(int millisecond)
        {
            return (this.xfer($"SENS:VOLT:DC:DEL {millisecond}") == SuccessStr);
        }

        /// <summary>
        /// The range setters send EnumHelper's text for the enum value and succeed only on 'OK'.
        /// </summary>
        public bool SetCurrentRange(CurrentRangeEnums range)
        {
            return (this.xfer("SENS:CURR:DC:RANG " + EnumHelper.GetString(range)) == SuccessStr);
        }

        /// <summary>
        /// Resolution is stored only after the meter accepts it and only if the text parses, so a
        /// rejected value never changes the read timeout.
        /// </summary>
        public bool SetCurrentResolution(string resolution)
        {
            bool accepted = this.xfer("SENS:CURR:DC:RES " + resolution) == SuccessStr;
            if (accepted)
            {
                double num;
                if (double.TryParse(resolution, out num))
                {
                    this.Resolution = num;
                }
            }
            return accepted;
        }

        public bool SetResistanceRange(ResistanceRangeEnums range)
        {
            return (this.xfer("SENS:RES:RANG " + EnumHelper.GetString(range)) == SuccessStr);
        }

        public bool SetResistanceResolution(string resolution)
        {
            bool accepted = this.xfer("SENS:RES:RES " + resolution) == SuccessStr;
            if (accepted)
            {
                double num;
                if (double.TryParse(resolution, out num))
                {
                    this.Resolution = num;
                }
            }
            return accepted;
        }

        public bool SetVoltageRange(VoltageRangeEnums range)
        {
            return (this.xfer("SENS:VOLT:DC:RANG " + EnumHelper.GetString(range)) == SuccessStr);
        }

        public bool SetVoltageResolution(string resolution)
        {
            bool accepted = this.xfer("SENS:VOLT:DC:RES " + resolution) == SuccessStr;
            if (accepted)
            {
                double num;
                if (double.TryParse(resolution, out num))
                {
                    this.Resolution = num;
                }
            }
            return accepted;
        }
    }
}
