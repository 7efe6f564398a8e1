/*
 * Checks the three result types both ways: text with a prefix and unit letter is parsed to a value
 * in base units, and a value is scaled to a display number with a prefix. Voltage and current take
 * their letters in any case, while resistance tells m from M and so is case sensitive.
 */
using System;
using WelsaTia.Model;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// Value text to value, and a value to a display number and prefix.
    /// </summary>
    public class ResultTests
    {
        /// <summary>
        /// A number that doesn't parse, as in "xV", gives 0 instead of an error, while an unknown
        /// unit letter throws.
        /// </summary>
        [Theory]
        [InlineData("5nV", 5e-9)]
        [InlineData("5uV", 5e-6)]
        [InlineData("5mV", 5e-3)]
        [InlineData("5mv", 5e-3)]
        [InlineData("5kV", 5e3)]
        [InlineData("5V", 5.0)]
        [InlineData("xV", 0.0)]
        public void VoltageTextParsesEachSuffixInAnyCase(string text, double expected)
        {
            // Compared to 12 decimal places, since values such as 5e-9 come from scaling and need
            // not be exact.
            Assert.Equal(expected, new VoltageResult(text).Value, 12);
        }

        [Theory]
        [InlineData("5nA", 5e-9)]
        [InlineData("5uA", 5e-6)]
        [InlineData("5mA", 5e-3)]
        [InlineData("5ma", 5e-3)]
        [InlineData("5kA", 5e3)]
        [InlineData("5A", 5.0)]
        [InlineData("xA", 0.0)]
        public void CurrentTextParsesEachSuffixInAnyCase(string text, double expected)
        {
            Assert.Equal(expected, new CurrentResult(text).Value, 12);
        }

        /// <summary>
        /// Here m is milli and M is mega, so the case of the prefix matters.
        /// </summary>
        [Theory]
        [InlineData("5nR", 5e-9)]
        [InlineData("5uR", 5e-6)]
        [InlineData("5mR", 5e-3)]
        [InlineData("5kR", 5e3)]
        [InlineData("5MR", 5e6)]
        [InlineData("5GR", 5e9)]
        [InlineData("5R", 5.0)]
        [InlineData("xR", 0.0)]
        public void ResistanceTextParsesEachCaseSensitiveSuffix(string text, double expected)
        {
            Assert.Equal(expected, new ResistanceResult(text).Value, 12);
        }

        [Fact]
        public void UnknownUnitThrows()
        {
            Assert.Throws<Exception>(() => new VoltageResult("5X"));
            Assert.Throws<Exception>(() => new CurrentResult("5X"));
            // A lower-case r isn't taken as the resistance unit.
            Assert.Throws<Exception>(() => new ResistanceResult("5r"));
        }

        /// <summary>
        /// Zero falls to the smallest prefix, n, with display 0; 1500 becomes 1.5 kV.
        /// </summary>
        [Theory]
        [InlineData(0.0, 0.0, "nV")]
        [InlineData(2.5e-5, 25.0, "uV")]
        [InlineData(0.25, 250.0, "mV")]
        [InlineData(3.3, 3.3, "V")]
        [InlineData(1500.0, 1.5, "kV")]
        public void VoltageFormatPicksThePrefix(double value, double display, string unit)
        {
            var result = new VoltageResult(value);
            Assert.Equal(display, result.DisplayValue, 9);
            Assert.Equal(unit, result.DisplayUnit);
        }

        [Theory]
        [InlineData(5e-7, 500.0, "nA")]
        [InlineData(2.5e-5, 25.0, "uA")]
        [InlineData(0.0025, 2.5, "mA")]
        [InlineData(2.0, 2.0, "A")]
        [InlineData(1500.0, 1.5, "kA")]
        public void CurrentFormatPicksThePrefix(double value, double display, string unit)
        {
            var result = new CurrentResult(value);
            Assert.Equal(display, result.DisplayValue, 9);
            Assert.Equal(unit, result.DisplayUnit);
        }

        /// <summary>
        /// Resistance is shown with Ω, not with the R it is parsed from.
        /// </summary>
        [Theory]
        [InlineData(5e-7, 500.0, "nΩ")]
        [InlineData(2.5e-5, 25.0, "uΩ")]
        [InlineData(0.5, 500.0, "mΩ")]
        [InlineData(47.0, 47.0, "Ω")]
        [InlineData(4700.0, 4.7, "kΩ")]
        [InlineData(2.2e6, 2.2, "MΩ")]
        [InlineData(3e9, 3.0, "GΩ")]
        public void ResistanceFormatPicksThePrefix(double value, double display, string unit)
        {
            var result = new ResistanceResult(value);
            Assert.Equal(display, result.DisplayValue, 9);
            Assert.Equal(unit, result.DisplayUnit);
        }
    }
}
