/*
 * Checks that EnumHelper turns range texts into the range enums and turns ranges back into text. A
 * text with a unit suffix maps to the smallest range that covers its value, so a value just past
 * one range's top moves to the next range up. The round-trip tests tie EnumHelper to
 * DMM501Device's range text arrays, pairing each text with a range by its position, Auto first and
 * then from the largest range down.
 */
using System;
using WelsaTia.Enums;
using WelsaTia.Model;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// Range text to range and back.
    /// </summary>
    public class EnumHelperTests
    {
        [Theory]
        [InlineData("AUTO")]
        [InlineData("auto")]
        [InlineData("Auto")]
        public void AutoMatchesInAnyLetterCase(string text)
        {
            // The same text works for all three quantities.
            Assert.Equal(VoltageRangeEnums.Auto, EnumHelper.FromVoltageString(text));
            Assert.Equal(CurrentRangeEnums.Auto, EnumHelper.FromCurrentString(text));
            Assert.Equal(ResistanceRangeEnums.Auto, EnumHelper.FromResistanceString(text));
        }

        /// <summary>
        /// Each value sits at a range's top or just past it: 101mV goes up to Range1V, and 100.1V
        /// goes up to Range250V, the largest.
        /// </summary>
        [Theory]
        [InlineData("100mV", VoltageRangeEnums.Range100mV)]
        [InlineData("101mV", VoltageRangeEnums.Range1V)]
        [InlineData("1V", VoltageRangeEnums.Range1V)]
        [InlineData("1.01V", VoltageRangeEnums.Range10V)]
        [InlineData("10V", VoltageRangeEnums.Range10V)]
        [InlineData("10.5V", VoltageRangeEnums.Range100V)]
        [InlineData("100V", VoltageRangeEnums.Range100V)]
        [InlineData("100.1V", VoltageRangeEnums.Range250V)]
        public void VoltageThresholdsPickTheSmallestCoveringRange(string text, VoltageRangeEnums expected)
        {
            Assert.Equal(expected, EnumHelper.FromVoltageString(text));
        }

        /// <summary>
        /// A value between two ranges rounds up: 11uA is past 10 uA, so it lands in Range100uA, and
        /// 1.1A, past 1 A, lands in Range3A.
        /// </summary>
        [Theory]
        [InlineData("10uA", CurrentRangeEnums.Range10uA)]
        [InlineData("11uA", CurrentRangeEnums.Range100uA)]
        [InlineData("100uA", CurrentRangeEnums.Range100uA)]
        [InlineData("101uA", CurrentRangeEnums.Range1mA)]
        [InlineData("1mA", CurrentRangeEnums.Range1mA)]
        [InlineData("1.1mA", CurrentRangeEnums.Range10mA)]
        [InlineData("10mA", CurrentRangeEnums.Range10mA)]
        [InlineData("11mA", CurrentRangeEnums.Range100mA)]
        [InlineData("100mA", CurrentRangeEnums.Range100mA)]
        [InlineData("101mA", CurrentRangeEnums.Range1A)]
        [InlineData("1A", CurrentRangeEnums.Range1A)]
        [InlineData("1.1A", CurrentRangeEnums.Range3A)]
        public void CurrentThresholdsPickTheSmallestCoveringRange(string text, CurrentRangeEnums expected)
        {
            Assert.Equal(expected, EnumHelper.FromCurrentString(text));
        }

        /// <summary>
        /// No range sits between 1 and 100 ohms, so 1.5R, just past Range1R, goes straight to
        /// Range100R.
        /// </summary>
        [Theory]
        [InlineData("1R", ResistanceRangeEnums.Range1R)]
        [InlineData("1.5R", ResistanceRangeEnums.Range100R)]
        [InlineData("100R", ResistanceRangeEnums.Range100R)]
        [InlineData("101R", ResistanceRangeEnums.Range1kR)]
        [InlineData("1000R", ResistanceRangeEnums.Range1kR)]
        [InlineData("1001R", ResistanceRangeEnums.Range10kR)]
        [InlineData("10000R", ResistanceRangeEnums.Range10kR)]
        [InlineData("10001R", ResistanceRangeEnums.Range100kR)]
        [InlineData("100000R", ResistanceRangeEnums.Range100kR)]
        [InlineData("100001R", ResistanceRangeEnums.Range1MR)]
        public void ResistanceThresholdsPickTheSmallestCoveringRange(string text, ResistanceRangeEnums expected)
        {
            Assert.Equal(expected, EnumHelper.FromResistanceString(text));
        }

        [Fact]
        public void ValueOutsideTheEnumGivesNone()
        {
            // A value the enum doesn't name gives NONE instead of throwing.
            Assert.Equal("NONE", EnumHelper.GetString((VoltageRangeEnums)99));
            Assert.Equal("NONE", EnumHelper.GetString((CurrentRangeEnums)99));
            Assert.Equal("NONE", EnumHelper.GetString((ResistanceRangeEnums)99));
        }
        [Fact]
        public void EveryVoltageRangeTextRoundTrips()
        {
            var ranges = new[] { VoltageRangeEnums.Auto, VoltageRangeEnums.Range250V, VoltageRangeEnums.Range100V, VoltageRangeEnums.Range10V, VoltageRangeEnums.Range1V, VoltageRangeEnums.Range100mV };
            // GetString gives the range's value in base units, so Range100mV is "0.1".
            var values = new[] { "AUTO", "250", "100", "10", "1", "0.1" };
            AssertRoundTrips(ranges, DMM501Device.VoltageRanges, EnumHelper.FromVoltageString, values, EnumHelper.GetString);
        }

        [Fact]
        public void EveryCurrentRangeTextRoundTrips()
        {
            var ranges = new[] { CurrentRangeEnums.Auto, CurrentRangeEnums.Range3A, CurrentRangeEnums.Range1A, CurrentRangeEnums.Range100mA, CurrentRangeEnums.Range10mA, CurrentRangeEnums.Range1mA, CurrentRangeEnums.Range100uA, CurrentRangeEnums.Range10uA };
            // Current values are in amperes: Range10uA gives "0.00001".
            var values = new[] { "AUTO", "3", "1", "0.1", "0.01", "0.001", "0.0001", "0.00001" };
            AssertRoundTrips(ranges, DMM501Device.CurrentRanges, EnumHelper.FromCurrentString, values, EnumHelper.GetString);
        }

        [Fact]
        public void EveryResistanceRangeTextRoundTrips()
        {
            // Resistance values are plain ohms: Range1MR gives "1000000".
            var ranges = new[] { ResistanceRangeEnums.Auto, ResistanceRangeEnums.Range1MR, ResistanceRangeEnums.Range100kR, ResistanceRangeEnums.Range10kR, ResistanceRangeEnums.Range1kR, ResistanceRangeEnums.Range100R, ResistanceRangeEnums.Range1R };
            var values = new[] { "AUTO", "1000000", "100000", "10000", "1000", "100", "1" };
            AssertRoundTrips(ranges, DMM501Device.ResistanceRanges, EnumHelper.FromResistanceString, values, EnumHelper.GetString);
        }

        /// <summary>
        /// Each of DMM501Device's range texts reads as its range, and each range gives its value.
        /// </summary>
        private static void AssertRoundTrips<T>(T[] ranges, string[] texts, Func<string, T> fromString, string[] values, Func<T, string> getString)
        {
            // One index walks ranges, texts and values together, so texts and values need at least
            // as many entries as ranges; a shorter array throws IndexOutOfRangeException.
            for (int i = 0; i < ranges.Length; i++)
            {
                // A failure here means DMM501Device's text at this position no longer matches the
                // range listed here.
                Assert.Equal(ranges[i], fromString(texts[i]));
                Assert.Equal(values[i], getString(ranges[i]));
            }
        }
    }
}
