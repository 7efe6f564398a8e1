/*
 * Resistance ranges, largest first from 0, with Auto last at 6.
 */
namespace WelsaTia.Enums
{
    public enum ResistanceRangeEnums
    {
        Range1MR = 0,
        Range100kR = 1,
        Range10kR = 2,
        Range1kR = 3,
        Range100R = 4,
        Range1R = 5,
        Auto = 6
    }
}
