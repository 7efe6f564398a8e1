/*
 * Groups a device's USB settings (VID, PID, power, power mode, release version, flush-buffer flags
 * and a mask) into one value type. One constructor fills defaults around a given VID and PID; the
 * other sets every field.
 */
namespace WelsaTia.Lib
{
    /// <summary>
    /// USB parameters structure
    /// Struct
    /// </summary>
    public struct UsbConfig
    {
        public ushort vid;
        public ushort pid;
        public byte power;
        public UsbPowerMode powermode;
        public ushort releaseVersion;
        public UsbFlushBuffers flushBuffers;
        public UsbMask mask;
        public UsbConfig(ushort s_vid, ushort s_pid)
        {
            this.vid = s_vid;
            this.pid = s_pid;
            this.power = 0x32;
            this.powermode = UsbPowerMode.BusPower;
            this.releaseVersion = 0x0001;
            this.flushBuffers = UsbFlushBuffers.FlushRxOpen | UsbFlushBuffers.FlushTxOpen;
            this.mask = UsbMask.SetVidPid;
        }

        public UsbConfig(ushort s_vid, ushort s_pid, byte s_power, UsbPowerMode s_powerMode, byte s_releaseVersion, UsbFlushBuffers s_flushBuffers, UsbMask s_mask)
        {
            this.vid = s_vid;
            this.pid = s_pid;
            this.power = s_power;
            this.powermode = s_powerMode;
            // The byte argument widens into the ushort field, so this constructor accepts release
            // versions only up to 255.
            this.releaseVersion = s_releaseVersion;
            this.flushBuffers = s_flushBuffers;
            this.mask = s_mask;
        }
    }
}
