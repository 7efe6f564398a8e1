/*
 * Converts a resistance in ohms, or text with a prefixed R suffix, into Value in ohms and a
 * display value with an Ω unit chosen by magnitude. Both constructors finish in Format, which sets
 * all three fields.
 */
namespace WelsaTia.Model
{
    using System;

    public class ResistanceResult : MeasureResult
    {
        public ResistanceResult(double value)
        {
            this.Format(value);
        }

        /// <summary>
        /// The text is not upper-cased, so case carries meaning: 'mR' is milli and 'MR' mega, so
        /// '1MR' gives 1e6 ohms while '1mR' gives 0.001. A number that does not parse leaves Value
        /// at 0, and text not ending in R throws.
        /// </summary>
        public ResistanceResult(string str)
        {
            double num = 0.0;
            if (str.EndsWith("nR"))
            {
                if (double.TryParse(str.Replace("nR", ""), out num))
                {
                    this.Value = num / 1000000000.0;
                }
            }
            else if (str.EndsWith("uR"))
            {
                if (double.TryParse(str.Replace("uR", ""), out num))
                {
                    this.Value = num / 1000000.0;
                }
            }
            else if (str.EndsWith("mR"))
            {
                if (double.TryParse(str.Replace("mR", ""), out num))
                {
                    this.Value = num / 1000.0;
                }
            }
            else if (str.EndsWith("kR"))
            {
                if (double.TryParse(str.Replace("kR", ""), out num))
                {
                    this.Value = num * 1000.0;
                }
            }
            else if (str.EndsWith("MR"))
            {
                if (double.TryParse(str.Replace("MR", ""), out num))
                {
                    this.Value = num * 1000000.0;
                }
            }
            else if (str.EndsWith("GR"))
            {
                if (double.TryParse(str.Replace("GR", ""), out num))
                {
                    this.Value = num * 1000000000.0;
                }
            }
            else
            {
                // Plain 'R' is reached only after every prefixed suffix has been ruled out.
                if (!str.EndsWith("R"))
                {
                    throw new Exception("Unkonw Resistance String(" + str + ")");
                }
                if (double.TryParse(str.Replace("R", ""), out num))
                {
                    this.Value = num;
                }
            }
            this.Format(this.Value);
        }

        /// <summary>
        /// Small values are tested upward from nΩ and large ones downward from GΩ, so each value
        /// meets its largest fitting prefix first; 4.7e6 fails the GΩ test and shows as 4.7 MΩ, and
        /// 2500 shows as 2.5 kΩ. Zero and every negative value take the nΩ branch.
        /// </summary>
        public override void Format(double value)
        {
            this.Value = value;
            if (value < 1E-06)
            {
                this.DisplayUnit = "nΩ";
                this.DisplayValue = value * 1000000000.0;
            }
            else if (value < 0.001)
            {
                this.DisplayUnit = "uΩ";
                this.DisplayValue = value * 1000000.0;
            }
            else if (value < 1)
            {
                this.DisplayUnit = "mΩ";
                this.DisplayValue = value * 1000.0;
            }
            else if (value < 1000)
            {
                this.DisplayUnit = "Ω";
                this.DisplayValue = value;
            }
            else if (value >= 1000000000.0)
            {
                this.DisplayUnit = "GΩ";
                this.DisplayValue = value / 1000000000.0;
            }
            else if (value >= 1000000.0)
            {
                this.DisplayUnit = "MΩ";
                this.DisplayValue = value / 1000000.0;
            }
            else if (value >= 1000.0)
            {
                this.DisplayUnit = "kΩ";
                this.DisplayValue = value / 1000.0;
            }
        }
    }
}
