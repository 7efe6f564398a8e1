using WelsaTia.Enums;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// Range text to range and back (job 19).
    /// </summary>
    public class EnumHelperTests
    {
        [Theory]
        [InlineData("AUTO")]
        [InlineData("auto")]
        [InlineData("Auto")]
        public void AutoMatchesInAnyLetterCase(string text)
        {
            Assert.Equal(VoltageRangeEnums.Auto, EnumHelper.FromVoltageString(text));
            Assert.Equal(CurrentRangeEnums.Auto, EnumHelper.FromCurrentString(text));
            Assert.Equal(ResistanceRangeEnums.Auto, EnumHelper.FromResistanceString(text));
        }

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
            Assert.Equal("NONE", EnumHelper.GetString((VoltageRangeEnums)99));
            Assert.Equal("NONE", EnumHelper.GetString((CurrentRangeEnums)99));
            Assert.Equal("NONE", EnumHelper.GetString((ResistanceRangeEnums)99));
        }
    }
}
