/*
 * Current ranges, largest first from 0x00, with Auto last at 0x07.
 */
namespace WelsaTia.Enums
{
    public enum CurrentRangeEnums
    {
        Range3A = 0x00,
        Range1A = 0x01,
        Range100mA = 0x02,
        Range10mA = 0x03,
        Range1mA = 0x04,
        Range100uA = 0x05,
        Range10uA = 0x06,
        Auto = 0x07
    }
}
