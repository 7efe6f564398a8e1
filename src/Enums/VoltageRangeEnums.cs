/*
 * Voltage ranges, largest first from 0x00, with Auto last at 0x05.
 */
namespace WelsaTia.Enums
{
    public enum VoltageRangeEnums
    {
        Range250V = 0x00,
        Range100V = 0x01,
        Range10V = 0x02,
        Range1V = 0x03,
        Range100mV = 0x04,
        Auto = 0x05
    }
}
