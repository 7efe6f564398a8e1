/*
 * Converts a voltage in volts, or text with a unit suffix, into Value in volts plus a display
 * value and unit chosen by size; both constructors finish in Format.
 */
namespace WelsaTia.Model
{
    using System;

    public class VoltageResult : MeasureResult
    {
        public VoltageResult(double voltage)
        {
            Format(voltage);
        }

        /// <summary>
        /// Upper-casing first makes the suffixes case-blind, so 'mV' and 'MV' both divide by 1000;
        /// for example '250mV' becomes '250MV', passes the MV test and gives 0.25. A number that
        /// does not parse leaves Value at 0.
        /// </summary>
        public VoltageResult(string voltageStr)
        {
            var str = voltageStr.ToUpper();
            double num = 0.0;
            if (str.EndsWith("NV"))
            {
                if (double.TryParse(str.Replace("NV", ""), out num))
                {
                    Value = num / 1000000000.0;
                }
            }
            else if (str.EndsWith("UV"))
            {
                if (double.TryParse(str.Replace("UV", ""), out num))
                {
                    Value = num / 1000000.0;
                }
            }
            else if (str.EndsWith("MV"))
            {
                if (double.TryParse(str.Replace("MV", ""), out num))
                {
                    Value = num / 1000.0;
                }
            }
            else if (str.EndsWith("KV"))
            {
                if (double.TryParse(str.Replace("KV", ""), out num))
                {
                    Value = num * 1000.0;
                }
            }
            else
            {
                // Only a plain V is left at this point; any other ending throws.
                if (!str.EndsWith("V"))
                {
                    throw new Exception("Unkonw Voltage String(" + str + ")");
                }
                if (double.TryParse(str.Replace("V", ""), out num))
                {
                    Value = num;
                }
            }
            Format(Value);
        }

        /// <summary>
        /// Same thresholds as the current formatter, each keeping the display value at or above 1
        /// in its step: 0.25 shows as 250 mV and 1500 as 1.5 kV, while zero and negatives fall in
        /// nV.
        /// </summary>
        public override void Format(double value)
        {
            Value = value;
            if (Value < 1E-06)
            {
                this.DisplayUnit = "nV";
                this.DisplayValue = Value * 1000000000.0;
            }
            else if (Value < 0.001)
            {
                this.DisplayUnit = "uV";
                this.DisplayValue = Value * 1000000.0;
            }
            else if (Value < 1)
            {
                this.DisplayUnit = "mV";
                this.DisplayValue = Value * 1000.0;
            }
            else if (Value < 1000)
            {
                this.DisplayUnit = "V";
                this.DisplayValue = Value;
            }
            else if (Value >= 1000)
            {
                this.DisplayUnit = "kV";
                this.DisplayValue = Value / 1000.0;
            }
        }

    }
}
