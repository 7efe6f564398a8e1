/*
 * Checks UsbHidApi against the devices file that Meters writes: it counts meters by VID and PID,
 * opens each one and finds it by its id, and raises the add and remove events when the file gains
 * or loses a meter.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using WelsaTia.Api;
using Xunit;

namespace WelsaTia.Tests
{
    /// <summary>
    /// Finding the meters and following them being plugged in and removed.
    /// </summary>
    public class UsbHidApiTests
    {
        [Fact]
        public void GetDeviceCountCountsTheMetersOfThatVidAndPid()
        {
            // The commented line and the meter of another VID and PID are not counted, which
            // leaves 2.
            Meters.Plug("10C4 EA80 COUNT1", "# 10C4 EA80 COMMENTED", "10C4 EA80 COUNT2", "1234 5678 OTHER");
            Assert.Equal(2, UsbHidApi.GetDeviceCount(Meters.Vid, Meters.Pid));
            Assert.Equal(0, UsbHidApi.GetDeviceCount(Meters.Vid, 0x0001));
        }

        [Fact]
        public void EveryAttachedMeterIsOpenedAndFoundById()
        {
            Meters.Plug("10C4 EA80 LIST1", "10C4 EA80 LIST2");
            UsbHidApi api = new UsbHidApi(Meters.Vid, Meters.Pid);
            // Ids take the form VID-PID-SERIAL; their order isn't fixed, so the test sorts them.
            Assert.Equal(new[] { "10C4-EA80-LIST1", "10C4-EA80-LIST2" }, api.GetIds().OrderBy(id => id));
            Assert.Equal("LIST2", api.GetDevice("10C4-EA80-LIST2").SerialNumber);
            // An id with no meter gives null, not an exception.
            Assert.Null(api.GetDevice("10C4-EA80-NONE"));
            Assert.Equal(2, api.GetDevices().Count);
            Assert.All(api.GetDevices(), device => Assert.True(device.IsOpen));
        }

        [Fact]
        public void PluggingAndRemovingAMeterRaisesItsEvent()
        {
            Meters.Plug("10C4 EA80 FOLLOW1");
            UsbHidApi api = new UsbHidApi(Meters.Vid, Meters.Pid);
            BlockingCollection<string> added = new BlockingCollection<string>();
            BlockingCollection<string> removed = new BlockingCollection<string>();
            api.AddUsbEvent += id => added.Add(id);
            api.RemoveUsbEvent += id => removed.Add(id);

            Meters.Plug("10C4 EA80 FOLLOW1", "10C4 EA80 FOLLOW2");
            // Waits up to 10 seconds for the polling watcher to report the new meter.
            Assert.True(added.TryTake(out string addedId, 10000));
            Assert.Equal("10C4-EA80-FOLLOW2", addedId);
            Assert.True(api.GetDevice(addedId).IsOpen);

            // Each watcher polls on its own, every 2 seconds: the one for removals must see the
            // meter before it goes, as a meter unplugged within one interval is never reported.
            Thread.Sleep(3000);
            Meters.Plug("10C4 EA80 FOLLOW1");
            Assert.True(removed.TryTake(out string removedId, 10000));
            Assert.Equal("10C4-EA80-FOLLOW2", removedId);
            // Removing the meter also drops it from the api, so its id gives null and GetIds lists
            // only the meter that is left.
            Assert.Null(api.GetDevice(removedId));
            // The removal raised no add event.
            Assert.Empty(added);
            Assert.Equal(new[] { "10C4-EA80-FOLLOW1" }, api.GetIds());
        }
    }
}
