/*
 * Turns range enums into numeric full-scale strings in base units. Parses a value string back to
 * the smallest range whose full scale holds it. Each From* method treats "AUTO" in any case as
 * Auto and hands any other text to the matching result type for parsing. It then checks thresholds
 * from the smallest range upward, so a value above the second-largest full scale falls into the
 * largest range.
 */
using WelsaTia.Enums;
using WelsaTia.Model;
using System;

namespace WelsaTia.Enums
{
    public class EnumHelper
    {
        /// <summary>
        /// Every member except Auto maps to its full-scale value in volts. For example, Range100mV
        /// gives "0.1".
        /// </summary>
        public static string GetString(VoltageRangeEnums range)
        {
            switch (range)
            {
                case VoltageRangeEnums.Auto:
                    return "AUTO";
                case VoltageRangeEnums.Range250V:
                    return "250";
                case VoltageRangeEnums.Range100V:
                    return "100";
                case VoltageRangeEnums.Range10V:
                    return "10";
                case VoltageRangeEnums.Range1V:
                    return "1";
                case VoltageRangeEnums.Range100mV:
                    return "0.1";
                // Reached only by a number cast to the enum that has no member.
                default:
                    return "NONE";
            }
        }
        /// <summary>
        /// The uppercased text, not the original, is what VoltageResult parses; a null str throws
        /// at ToUpper.
        /// </summary>
        public static VoltageRangeEnums FromVoltageString(string str)
        {
            str = str.ToUpper();
            if(str == "AUTO")
            {
                return VoltageRangeEnums.Auto;
            }
            var res = new VoltageResult(str);
            // Example: 5 fails <= 0.1 and <= 1 and passes <= 10, giving Range10V. A value of 0 or
            // below gives Range100mV, and 300 gives Range250V.
            if(res.Value <= 0.1)
            {
                return VoltageRangeEnums.Range100mV;
            }
            else if (res.Value <= 1)
            {
                return VoltageRangeEnums.Range1V;
            }
            else if (res.Value <= 10)
            {
                return VoltageRangeEnums.Range10V;
            }
            else if (res.Value <= 100)
            {
                return VoltageRangeEnums.Range100V;
            }
            else
            {
                return VoltageRangeEnums.Range250V;
            }
        }

        /// <summary>
        /// Values are full scale in amperes, for example Range10mA gives "0.01"; an unnamed cast
        /// value gives "NONE".
        /// </summary>
        public static string GetString(CurrentRangeEnums range)
        {
            switch (range)
            {
                case CurrentRangeEnums.Auto:
                    return "AUTO";
                case CurrentRangeEnums.Range3A:
                    return "3";
                case CurrentRangeEnums.Range1A:
                    return "1";
                case CurrentRangeEnums.Range100mA:
                    return "0.1";
                case CurrentRangeEnums.Range10mA:
                    return "0.01";
                case CurrentRangeEnums.Range1mA:
                    return "0.001";
                case CurrentRangeEnums.Range100uA:
                    return "0.0001";
                case CurrentRangeEnums.Range10uA:
                    return "0.00001";
                default:
                    return "NONE";
            }
        }
        public static CurrentRangeEnums FromCurrentString(string str)
        {
            str = str.ToUpper();
            if (str == "AUTO")
            {
                return CurrentRangeEnums.Auto;
            }
            var res = new CurrentResult(str);
            // Example: 0.005 first passes at <= 0.01, giving Range10mA; anything above 1 gives
            // Range3A.
            if (res.Value <= 0.00001)
            {
                return CurrentRangeEnums.Range10uA;
            }
            else if (res.Value <= 0.0001)
            {
                return CurrentRangeEnums.Range100uA;
            }
            else if (res.Value <= 0.001)
            {
                return CurrentRangeEnums.Range1mA;
            }
            else if (res.Value <= 0.01)
            {
                return CurrentRangeEnums.Range10mA;
            }
            else if (res.Value <= 0.1)
            {
                return CurrentRangeEnums.Range100mA;
            }
            else if (res.Value <= 1)
            {
                return CurrentRangeEnums.Range1A;
            }
            else
            {
                return CurrentRangeEnums.Range3A;
            }
        }

        /// <summary>
        /// Values are full scale in ohms. There is no 10-ohm member, so the scale jumps from "1" to
        /// "100".
        /// </summary>
        public static string GetString(ResistanceRangeEnums range)
        {
            switch (range)
            {
                case ResistanceRangeEnums.Auto:
                    return "AUTO";
                case ResistanceRangeEnums.Range1MR:
                    return "1000000";
                case ResistanceRangeEnums.Range100kR:
                    return "100000";
                case ResistanceRangeEnums.Range10kR:
                    return "10000";
                case ResistanceRangeEnums.Range1kR:
                    return "1000";
                case ResistanceRangeEnums.Range100R:
                    return "100";
                case ResistanceRangeEnums.Range1R:
                    return "1";
                default:
                    return "NONE";
            }
        }
        public static ResistanceRangeEnums FromResistanceString(string str)
        {
            // Only the comparison with "AUTO" ignores case: ResistanceResult's suffixes are
            // case-sensitive, so the text is parsed as given.
            if (str.ToUpper() == "AUTO")
            {
                return ResistanceRangeEnums.Auto;
            }
            var res = new ResistanceResult(str);
            // Because of that gap, 2 gives Range100R. 50000 gives Range100kR, and anything above
            // 100000 gives Range1MR.
            if (res.Value <= 1)
            {
                return ResistanceRangeEnums.Range1R;
            }
            else if (res.Value <= 100)
            {
                return ResistanceRangeEnums.Range100R;
            }
            else if (res.Value <= 1000)
            {
                return ResistanceRangeEnums.Range1kR;
            }
            else if (res.Value <= 10000)
            {
                return ResistanceRangeEnums.Range10kR;
            }
            else if (res.Value <= 100000)
            {
                return ResistanceRangeEnums.Range100kR;
            }
            else
            {
                return ResistanceRangeEnums.Range1MR;
            }
        }
    }
}
