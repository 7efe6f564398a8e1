/*
 * Drives DMM501Device against one meter per test, plugged in through Meters with the readings the
 * meter should report, and checks each command's reply and the settings it leaves behind. Each
 * test passes its own name as the serial, so one test's settings don't carry into the next.
 * Readings come back rounded to the asked resolution. Setting a resolution or a sample rate
 * changes the bridge's read timeout, so several tests keep the UsbHidDevice to check it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using WelsaTia.Enums;
using WelsaTia.Lib;
using WelsaTia.Model;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// The meter's commands and the rules they rest on.
    /// </summary>
    public class DMM501DeviceTests
    {
        /// <summary>
        /// CallerMemberName fills serial with the calling test's name, so readings such as
        /// "VOLT:DC=3.3" go on that test's own line of the devices file.
        /// </summary>
        private static DMM501Device Connect(string readings = "", [CallerMemberName] string serial = null)
        {
            return new DMM501Device(Meters.Open(readings, serial));
        }

        [Fact]
        public void ConnectingReadsTheIdentity()
        {
            UsbHidDevice device = Meters.Open();
            DMM501Device meter = new DMM501Device(device);
            // The identity holds the serial, here this test's name, and comes back without its
            // line end.
            Assert.Contains("ConnectingReadsTheIdentity", meter.IDN);
            Assert.DoesNotContain("\r\n", meter.IDN);
            // These bridge settings hold right after the constructor, with no other call.
            Assert.Equal(115200u, device.GetConfig().baudrate);
            Assert.Equal(UartStopBits.ShortStopBit, device.GetConfig().stopBits);
            Assert.Equal(50u, device.WriteTimeOut);
        }

        [Fact]
        public void XferSendsOneCommandAndStripsOneLineEnd()
        {
            DMM501Device meter = Connect();
            // A known query gives its text and an unknown command gives ERR, both without the line
            // end.
            Assert.Equal("Off", meter.xfer("SENSe:BUFFer?"));
            Assert.Equal("ERR", meter.xfer("BOGUS"));
        }

        [Fact]
        public void VoltageIsMeasuredAtTheAskedResolution()
        {
            DMM501Device meter = Connect("VOLT:DC=3.3 VOLT:AC=1.2345");
            Assert.Equal(3.3, meter.MeasureVoltageDC(VoltageRangeEnums.Auto, "0.001"));
            // 1.2345 read at resolution 0.01 gives 1.23, and Resolution holds the resolution asked
            // last.
            Assert.Equal(1.23, meter.MeasureVoltageAC(VoltageRangeEnums.Range10V, "0.01"));
            Assert.Equal(0.01, meter.Resolution);
        }

        [Fact]
        public void CurrentIsMeasured()
        {
            DMM501Device meter = Connect("CURR:DC=0.0025 CURR:AC=0.5");
            Assert.Equal(0.0025, meter.MeasureCurrentDC(CurrentRangeEnums.Range10mA, "0.0001"));
            Assert.Equal(0.5, meter.MeasureCurrentAC(CurrentRangeEnums.Auto, "0.001"));
        }

        [Fact]
        public void ResistanceIsMeasuredWithTwoAndFourWires()
        {
            DMM501Device meter = Connect("RES=4700.04 FRES=4699.95");
            // 4700.04 read at 0.1 gives 4700.0: the reply is rounded to the resolution, whatever
            // the range.
            Assert.Equal(4700.0, meter.MeasureResistance(ResistanceRangeEnums.Range10kR, "0.1"));
            Assert.Equal(4699.95, meter.MeasureFResistance(ResistanceRangeEnums.Auto, "0.01"));
        }

        [Fact]
        public void AReadingThatIsNotANumberThrowsWithTheReply()
        {
            UsbHidDevice device = Meters.Open("VOLT:DC=1");
            DMM501Device meter = new DMM501Device(device);
            // This query's reply is left waiting, so the measurement reads the identity line ahead
            // of the reading "1.000", fails to parse it and quotes the whole reply in its message.
            device.WriteString("*IDN?\r\n");
            Exception error = Assert.Throws<Exception>(() => meter.MeasureVoltageDC(VoltageRangeEnums.Auto, "0.001"));
            Assert.StartsWith("[Measure Voltage DC Fail,Rx[" + meter.IDN + "\r\n1.000]]", error.Message);
        }

        [Fact]
        public void ConfigSetsRangeAndResolutionInOneCall()
        {
            DMM501Device meter = Connect();
            // The range text "10" reads back as Range10V.
            Assert.True(meter.Config(DMM501Device.VoltageDCStr, "10", "0.0001"));
            Assert.Equal(0.0001, meter.Resolution);
            Assert.Equal(VoltageRangeEnums.Range10V, meter.GetVoltageRange());
            Assert.Equal(0.0001, meter.GetVoltageResolution());
            // GetResistanceRange reads back the range set through FResistanceStr.
            Assert.True(meter.Config(DMM501Device.FResistanceStr, "AUTO", "0.01"));
            Assert.Equal(ResistanceRangeEnums.Auto, meter.GetResistanceRange());
            // A function text the meter doesn't know makes Config return false.
            Assert.False(meter.Config("VOLT:XX", "10", "0.0001"));
        }

        [Fact]
        public void RangesAreSetAndReadBack()
        {
            DMM501Device meter = Connect();
            // A fresh meter starts at Auto.
            Assert.Equal(VoltageRangeEnums.Auto, meter.GetVoltageRange());
            Assert.True(meter.SetVoltageRange(VoltageRangeEnums.Range100mV));
            Assert.Equal(VoltageRangeEnums.Range100mV, meter.GetVoltageRange());
            Assert.True(meter.SetCurrentRange(CurrentRangeEnums.Range10mA));
            Assert.Equal(CurrentRangeEnums.Range10mA, meter.GetCurrentRange());
            Assert.True(meter.SetResistanceRange(ResistanceRangeEnums.Range10kR));
            Assert.Equal(ResistanceRangeEnums.Range10kR, meter.GetResistanceRange());
        }

        [Fact]
        public void ResolutionsAreSetAndTheReadTimeoutFollows()
        {
            UsbHidDevice device = Meters.Open();
            DMM501Device meter = new DMM501Device(device);
            // The expected timeouts agree with ResolutionMapsToPoints read at 2000 a second plus
            // 50 ms: 0.0001 is 800 points, 400 ms, so 450; 0.01 is 80 points, so 90; 0.000001 is
            // 2000 points, so 1050.
            Assert.True(meter.SetVoltageResolution("0.0001"));
            Assert.Equal(0.0001, meter.Resolution);
            Assert.Equal(450u, device.ReadTimeOut);
            Assert.True(meter.SetCurrentResolution("0.01"));
            Assert.Equal(90u, device.ReadTimeOut);
            Assert.True(meter.SetResistanceResolution("0.000001"));
            Assert.Equal(1050u, device.ReadTimeOut);
            Assert.Equal(0.0001, meter.GetVoltageResolution());
            Assert.Equal(0.01, meter.GetCurrentResolution());
            Assert.Equal(0.000001, meter.GetResistanceResolution());
            Assert.Equal(meter.GetTimeout(), device.ReadTimeOut);

            // A reply that isn't a number gives 0, the finest resolution and so the longest wait.
            Assert.True(meter.SetVoltageResolution("fine"));
            Assert.Equal(0.0, meter.GetVoltageResolution());
            Assert.Equal(1050u, device.ReadTimeOut);
        }

        [Fact]
        public void ResolutionMapsToPoints()
        {
            DMM501Device meter = Connect();
            // The counts come in pairs: 0.000002 and 0.00001 both give 1200, and 0.0002 and 0.001
            // both give 400, while the finest, 0.000001, gives 2000 and the coarsest, 0.2, gives
            // 1.
            double[] resolutions = { 0.000001, 0.000002, 0.00001, 0.00002, 0.0001, 0.0002, 0.001, 0.002, 0.01, 0.02, 0.1, 0.2 };
            int[] points = { 2000, 1200, 1200, 800, 800, 400, 400, 80, 80, 40, 40, 1 };
            Assert.Equal(points, resolutions.Select(meter.Resolution2Point));
        }

        [Fact]
        public void DelaysAreSetAndReadBack()
        {
            DMM501Device meter = Connect();
            Assert.True(meter.SetVoltageDelay(100));
            Assert.True(meter.SetCurrentDelay(200));
            Assert.True(meter.SetResistanceDelay(300));
            // Delays go in as numbers and come back as the meter's text.
            Assert.Equal("100", meter.GetVoltageDelay());
            Assert.Equal("200", meter.GetCurrentDelay());
            Assert.Equal("300", meter.GetResistanceDelay());
        }

        [Fact]
        public void SampleRateIsSetAndTheReadTimeoutFollows()
        {
            UsbHidDevice device = Meters.Open();
            DMM501Device meter = new DMM501Device(device);
            Assert.Equal(2000.0, meter.GetSampleRate());
            Assert.True(meter.SetSampleRate(100));
            Assert.Equal(100.0, meter.SampleRate);
            Assert.Equal(4050u, device.ReadTimeOut);
            Assert.Equal(100.0, meter.GetSampleRate());

            // 123 is refused, and the refusal leaves the property, the bridge's read timeout and
            // the meter's own rate at 100.
            Assert.False(meter.SetSampleRate(123));
            Assert.Equal(100.0, meter.SampleRate);
            Assert.Equal(4050u, device.ReadTimeOut);
            Assert.Equal(100.0, meter.GetSampleRate());
        }

        [Fact]
        public void BufferIsSwitched()
        {
            DMM501Device meter = Connect();
            // The buffer is off on a fresh meter.
            Assert.False(meter.IsBufferOn());
            Assert.True(meter.SetBuffer(true));
            Assert.True(meter.IsBufferOn());
            Assert.True(meter.SetBuffer(false));
            Assert.False(meter.IsBufferOn());
        }

        [Fact]
        public void ReadJoinsTheChunksOfALongReply()
        {
            UsbHidDevice device = Meters.Open();
            DMM501Device meter = new DMM501Device(device);
            string expected = string.Concat(Enumerable.Repeat(meter.IDN + "\r\n", 20));
            Assert.True(expected.Length > 512);
            // All twenty queries go out in one write; the length check above makes the combined
            // reply longer than 512 characters, and ReadString still returns all of it in one
            // call.
            device.WriteString(string.Concat(Enumerable.Repeat("*IDN?\r\n", 20)));
            Assert.Equal(expected, device.ReadString());
        }
    }
}
