/*
 * Measurement modes numbered 0x00 to 0x05, each with an explicit value.
 */
namespace WelsaTia.Enums
{
    public enum MeasureType
    {
        VoltageDC = 0x00,
        VoltageAC = 0x01,
        CurrentDC = 0x02,
        CurrentAC = 0x03,
        Resistance = 0x04,
        FResistance = 0x05
    }
}
