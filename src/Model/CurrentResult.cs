/*
 * Turns a current, given either in amperes or as text with a unit suffix, into Value in amperes
 * plus a display value and unit chosen by magnitude. Both constructors end in Format, which sets
 * all three fields from the ampere value.
 */
namespace WelsaTia.Model
{
    using System;

    public class CurrentResult : MeasureResult
    {
        public CurrentResult(double value)
        {
            this.Format(value);
        }

        /// <summary>
        /// The text is upper-cased first, so suffix case is ignored and 'mA' and 'MA' both read as
        /// milli. If the number before the suffix does not parse, Value keeps its default 0 and
        /// Format still runs on that 0.
        /// </summary>
        public CurrentResult(string str)
        {
            var upper = str.ToUpper();
            double num = 0.0;
            if (upper.EndsWith("NA"))
            {
                if (double.TryParse(upper.Replace("NA", ""), out num))
                {
                    Value = num / 1000000000.0;
                }
            }
            else if (upper.EndsWith("UA"))
            {
                if (double.TryParse(upper.Replace("UA", ""), out num))
                {
                    Value = num / 1000000.0;
                }
            }
            else if (upper.EndsWith("MA"))
            {
                if (double.TryParse(upper.Replace("MA", ""), out num))
                {
                    Value = num / 1000.0;
                }
            }
            else if (upper.EndsWith("KA"))
            {
                if (double.TryParse(upper.Replace("KA", ""), out num))
                {
                    Value = num * 1000.0;
                }
            }
            else
            {
                // A bare 'A' is reached only after every prefixed suffix has been ruled out; text
                // ending in anything else throws.
                if (!upper.EndsWith("A"))
                {
                    throw new Exception("Unkonw Current String(" + upper + ")");
                }
                if (double.TryParse(upper.Replace("A", ""), out num))
                {
                    Value = num;
                }
            }
            Format(Value);
        }

        /// <summary>
        /// Picks the largest prefix that keeps the display value at or above 1 in its step; for
        /// example 0.0025 fails the nA and uA tests and lands in mA as 2.5. Zero and every negative
        /// value take the nA branch.
        /// </summary>
        public override void Format(double value)
        {
            this.Value = value;
            if (value < 1E-06)
            {
                this.DisplayUnit = "nA";
                this.DisplayValue = value * 1000000000.0;
            }
            else if (value < 0.001)
            {
                this.DisplayUnit = "uA";
                this.DisplayValue = value * 1000000.0;
            }
            else if (value < 1)
            {
                this.DisplayUnit = "mA";
                this.DisplayValue = value * 1000.0;
            }
            else if (value < 1000)
            {
                this.DisplayUnit = "A";
                this.DisplayValue = value;
            }
            else if (value >= 1000)
            {
                this.DisplayUnit = "kA";
                this.DisplayValue = value / 1000.0;
            }
        }
    }
}
