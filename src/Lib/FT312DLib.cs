using System;
using System.Runtime.InteropServices;

namespace WelsaTia.Lib
{
    /// <summary>
    /// Defines flags for setting FT312 parameters.
    /// </summary>
    public enum UsbMask : byte
    {
        /// <summary>
        /// Set VID.
        /// </summary>
        SetVid = 0x01,

        /// <summary>
        /// Set PID.
        /// </summary>
        SetPid = 0x02,

        /// <summary>
        /// Set VID+PID.
        /// </summary>
        SetVidPid = 0x03,

        /// <summary>
        /// Set SelfPower/BusPower mode.
        /// </summary>
        SetPower = 0x04,

        /// <summary>
        /// Set bmAttributes: BusPower / SelfPower + VregDis bits.
        /// </summary>
        SetPowerMode = 0x08,
        
        /// <summary>
        /// Set device release version.
        /// </summary>
        SetReleaseVersion = 0x10,

        /// <summary>
        /// Set Usb and SPI Flush Length.
        /// </summary>
        SetFlushBuffers = 0x20
    }

    /// <summary>
    /// Defines FT312 USB power mode constants.
    /// </summary>
    public enum UsbPowerMode : byte
    {
        /// <summary>
        /// Bus power.
        /// </summary>
        BusPower = 0x01,

        /// <summary>
        /// Self power.
        /// </summary>
        SelePowerVregDis = 0x02,
    
        /// <summary>
        /// Self power + Vreg enable.
        /// </summary>
        SelfPowerVregEn = 0x03
    }

    /// <summary>
    /// Defines the RAM configuration structure for FT312.
    /// </summary>
    public struct _RAM_CONFIG_STRUCT
    {
        /// <summary>
        /// The fields are private and never set here, so this layout is meant only for interop
        /// marshaling. Without StructLayout the struct is sequential, so field order is the byte
        /// order.
        /// </summary>
        private UInt16 Length;

        /// <summary>
        /// Fixed at 63 bytes, so the marshaler always writes exactly 63 bytes after the length
        /// field. An array left null or holding a different count breaks the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 63)]
        private byte[] configData;
    }

    /// <summary>
    /// Provides device capabilities for the FT312 chip.
    /// </summary>
    public struct tDeviceCaps
    {
        private byte availableBootIndices;
        private byte availableOtpConfigs;
        private byte currentBootConfig;
        /// <summary>
        /// The config-space size is split into two bytes. For example, LSB 0x20 with MSB 0x01 gives
        /// 0x0120, which is 288.
        /// </summary>
        private byte availableOtpConfigSpace_LSB;
        private byte availableOtpConfigSpace_MSB;
    }
}
