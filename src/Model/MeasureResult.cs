/*
 * Base for readings: Format sets Value, DisplayValue and DisplayUnit from base units.
 */
namespace WelsaTia.Model
{
    public abstract class MeasureResult
    {
        public double DisplayValue;
        public string DisplayUnit;
        public abstract void Format(double value);
        public double Value;
    }
}
