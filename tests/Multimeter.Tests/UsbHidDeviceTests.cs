/*
 * Checks one UsbHidDevice on its own: its identity, opening and closing, bytes and text sent to
 * the meter and read back, flushing, timeouts, UART settings, and the bridge's USB settings and
 * strings. Each setting is written and then read back to show that it took.
 */
using System.Text;
using WelsaTia.Lib;
using WelsaTia.Model;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// One bridge: its identity, bytes and text, UART and USB settings.
    /// </summary>
    public class UsbHidDeviceTests
    {
        [Fact]
        public void IdentityOpenAndClose()
        {
            UsbHidDevice device = Meters.Open();
            Assert.Equal("10C4-EA80-IdentityOpenAndClose", device.ID);
            Assert.Equal("IdentityOpenAndClose", device.SerialNumber);
            Assert.Equal(device.SerialNumber, device.GetSerialString());
            Assert.Equal(device.Manufacturer, device.GetManufacturingString());
            Assert.Equal(device.Product, device.GetProductString());
            // ToString prints the VID and PID in decimal: 0x10C4 is 4292 and 0xEA80 is 60032.
            Assert.StartsWith("ID:10C4-EA80-IdentityOpenAndClose\r\nVID:4292\r\nPID:60032\r\n", device.ToString());

            Assert.True(device.IsOpen);
            // Close returns false when the device is already closed, but Open returns true when it
            // is already open.
            Assert.True(device.Close());
            Assert.False(device.IsOpen);
            Assert.False(device.Close());
            Assert.True(device.Open());
            Assert.True(device.Open());
            // Dispose closes the device, and a second Dispose doesn't throw.
            device.Dispose();
            Assert.False(device.IsOpen);
            device.Dispose();
        }

        [Fact]
        public void BytesAndTextGoThroughTheBridge()
        {
            UsbHidDevice device = Meters.Open();
            device.UartEnable = true;
            // Write returns the number of bytes sent, 7 for this command.
            Assert.Equal(7u, device.Write(Encoding.ASCII.GetBytes("*IDN?\r\n"), 7));
            Assert.Contains("BytesAndTextGoThroughTheBridge", Encoding.ASCII.GetString(device.Read()));
            // Once the reply has been read, another Read finds nothing and gives an empty array.
            Assert.Empty(device.Read());

            device.WriteString("*IDN?\r\n");
            // FlushRx drops the identity reply that is still waiting, so the read after it is
            // empty.
            Assert.True(device.FlushRx());
            Assert.Equal("", device.ReadString());
            device.WriteString("SENSe:BUF");
            // FlushTx drops the half-written command, so it isn't joined to the next one, and the
            // buffer query gets its usual Off.
            Assert.True(device.FlushTx());
            device.WriteString("SENSe:BUFFer?\r\n");
            Assert.Equal("Off\r\n", device.ReadString());
            device.WriteString("*IDN?\r\n");
            // Flush clears both directions, so the identity reply never arrives.
            Assert.True(device.Flush());
            Assert.Equal("", device.ReadString());

            // Each timeout setter keeps the other timeout as it was.
            device.ReadTimeOut = 120;
            device.WriteTimeOut = 340;
            Assert.Equal(120u, device.ReadTimeOut);
            Assert.Equal(340u, device.WriteTimeOut);
        }

        [Fact]
        public void UartSetUp()
        {
            UsbHidDevice device = Meters.Open();
            UartConfig config = new UartConfig(9600);
            config.parity = UartParity.EvenParity;
            config.flowControl = UartFlowControl.RTS_CTS_FlowControl;
            Assert.True(device.SetConfig(config));
            // The config read back equals the one set, field for field.
            Assert.Equal(config, device.GetConfig());
            device.UartEnable = true;
            Assert.True(device.UartEnable);
            device.UartEnable = false;
            Assert.False(device.UartEnable);
            Assert.True(device.StartBreak(10));
            Assert.True(device.StopBreak());
            Assert.True(device.Reset());

            device.Close();
            // Once the device is closed, settings and breaks return false instead of throwing.
            Assert.False(device.SetConfig(config));
            Assert.False(device.StartBreak(10));
        }

        [Fact]
        public void UsbSettingsAreCustomised()
        {
            UsbHidDevice device = Meters.Open();
            UsbConfig config = device.GetUsbConfig();
            // Setting only the VID and PID leaves the power setting as it was.
            Assert.True(device.SetUsbConfig(new UsbConfig(0x1234, 0x5678)));
            UsbConfig changed = device.GetUsbConfig();
            Assert.Equal(0x1234, changed.vid);
            Assert.Equal(0x5678, changed.pid);
            Assert.Equal(config.power, changed.power);

            UsbConfig full = new UsbConfig(0x1234, 0x5678, 100, UsbPowerMode.SelfPowerVregEn, 2, UsbFlushBuffers.FlushRxOpen | UsbFlushBuffers.FlushTxOpen, (UsbMask)0x3F);
            Assert.True(device.SetUsbConfig(full));
            full.mask = 0; // a selector for SetUsbConfig only: GetUsbConfig gives none back
            Assert.Equal(full, device.GetUsbConfig());

            Assert.True(device.SetLock((ushort)(HidLocks.LockVid | HidLocks.LockPid)));
            // The two locks together read back as 0x0300.
            Assert.Equal(0x0300, device.GetLock().hidlock);

            Assert.True(device.SetManufacturingString("Bench maker"));
            Assert.True(device.SetProductString("Bench meter"));
            Assert.True(device.SetSerialString("SN-42"));
            // All three strings read back exactly as they were set.
            Assert.Equal("Bench maker", device.GetManufacturingString());
            Assert.Equal("Bench meter", device.GetProductString());
            Assert.Equal("SN-42", device.GetSerialString());
        }
    }
}
