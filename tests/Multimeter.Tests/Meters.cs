using System.IO;
using System.Runtime.CompilerServices;
using WelsaTia.Api;
using WelsaTia.Model;
using Xunit;

// The tests share the stand-ins' devices file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelsaTia.Tests
{
    /// <summary>
    /// Plugs meters in by writing the devices file that the stand-ins read (cp2110-devices.txt in
    /// the working folder), and opens them as a caller does. Each test names its meter after
    /// itself, since the native stand-in keeps a meter's settings by serial.
    /// </summary>
    internal static class Meters
    {
        public const ushort Vid = 0x10C4;
        public const ushort Pid = 0xEA80;

        /// <summary>
        /// Writes the file aside and moves it in, so that no watcher reads it half-written.
        /// </summary>
        public static void Plug(params string[] lines)
        {
            File.WriteAllLines("cp2110-devices.new", lines);
            File.Move("cp2110-devices.new", "cp2110-devices.txt", true);
        }

        public static UsbHidDevice Open(string readings = "", [CallerMemberName] string serial = null)
        {
            Plug($"10C4 EA80 {serial} {readings}");
            return new UsbHidApi(Vid, Pid).GetDevice("10C4-EA80-" + serial);
        }
    }
}
