/*
 * Declares P/Invoke bindings to a native HID DLL, plus byte- and ushort-backed enums whose values
 * go to those calls as raw numbers. Every import uses the Cdecl calling convention and returns an
 * int status, which UsbHidApi treats as success when it is 0. Some functions find a device by
 * enumeration index plus VID and PID and work without opening it. The rest take the IntPtr handle
 * that CsHidUart_Open writes, valid from Open until CsHidUart_Close. Results come back through ref
 * parameters, or through StringBuilders and byte arrays that the caller allocates and the library
 * fills.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WelsaTia.Lib
{
    #region LOCK
    /// <summary>
    /// Each member is one bit of the 16-bit lock code, so members can be ORed and cast to UInt16
    /// for CsHidUart_SetLock or tested against CsHidUart_GetLock's value; bits 0x0010 to 0x0080
    /// have no member. Without [Flags], ToString of a combination prints a number instead of names.
    /// </summary>
    public enum HidLocks : ushort
    {
        LockProductSTR1 = 0x0001,
        LockProductSTR2 = 0x0002,
        LockSerialSTR = 0x0004,
        LockPinConfig = 0x0008,
        LockVid = 0x0100,
        LockPid = 0x0200,
        LockPower = 0x0400,
        LockPowerMode = 0x0800,
        LockReleaseVersion = 0x1000,
        LockFlushBuffers = 0x2000,
        LockMfgSTR1 = 0x4000,
        LockMfgSTR2 = 0x8000,
    }
    #endregion

    #region Parity
    /// <summary>
    /// Byte-backed, so a member casts straight to the byte parity argument of
    /// CsHidUart_SetUartConfig; the numbers are passed as they stand and must keep their values.
    /// </summary>
    public enum UartParity : byte
    { 
        NoParity = 0x00,
        OddParity = 0x01,
        EvenParity = 0x02,
        MarkParity = 0x03,
        SpaceParity = 0x04
    }
    #endregion 

    #region DataBits
    /// <summary>
    /// The stored value is the data-bit count minus five, for example EightDataBits is 0x03 = 8 −
    /// 5.
    /// </summary>
    public enum UartDataBits : byte 
    {   
        FiveDataBits = 0x00,
        SixDataBits = 0x01,
        SevenDataBits = 0x02,
        EightDataBits = 0x03
    }
    #endregion

    #region FlowControl
    /// <summary>
    /// Two codes only, cast to the flowControl byte of the UART config calls.
    /// </summary>
    public enum UartFlowControl : byte 
    { 
        NoFlowControl = 0x00,
        RTS_CTS_FlowControl = 0x01
    }
    #endregion

    #region StopBits
    /// <summary>
    /// Two codes only, cast to the stopBits byte of the UART config calls.
    /// </summary>
    public enum UartStopBits : byte 
    { 
        ShortStopBit = 0x00, 
        LongStopBit = 0x01 
    }
    #endregion

    #region FlushBuffers
    /// <summary>
    /// Each member is a single bit, so several can be ORed into one byte; FlushTxOpen | FlushRxOpen
    /// gives 0x05.
    /// </summary>
    public enum UsbFlushBuffers : byte 
    { 
        FlushTxOpen = 0x01, 	
        FlushTxClose = 0x02,    
        FlushRxOpen = 0x04,     
        FlushRxClose = 0x08
    }
    #endregion

    #region SPIMode
    /// <summary>
    /// INBAND_COMMAND_START and INBAND_COMMAND_REENUMERATE share 0xFC, so a 0xFC value cannot tell
    /// them apart and Enum.ToString may return either name. The enum is int-backed, so it needs a
    /// cast to fit a byte.
    /// </summary>
    public enum INBAND
    { 
        INBAND_IDENTIFIER_INIT = 0xF9, 
        INBAND_IDENTIFIER_SUSPEND = 0xFA, 
        INBAND_IDENTIFIER_ACTIVE = 0xFB, 
        INBAND_COMMAND_START = 0xFC, 
        INBAND_COMMAND_REENUMERATE = 0xFC, 
        INBAND_COMMAND_DELAY_US = 0xFD, 
        INBAND_COMMAND_SET_GPIO = 0xFE, 
        INBAND_COMMAND_DELAY_MS = 0xFF
    }
    #endregion
    /// <summary>
    /// Only static extern declarations. The runtime loads the DLL on the first call, so a missing
    /// DLL or entry point shows up there as DllNotFoundException or EntryPointNotFoundException.
    /// </summary>
    public class SLABHIDMethod
    {
        #region DLL Imports
        #region HID UART API Function Prototypes
        // Device Access
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetNumDevices(out UInt32 numDevices, UInt16 vid, UInt16 pid);
        /// <summary>
        /// The caller allocates deviceString with enough capacity for the result, because the
        /// library writes into it. options selects which string is returned. UsbHidApi passes
        /// HID_UART_GET_SERIAL_STR and uses the result as part of the device key.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetString(UInt32 deviceNum, UInt16 vid, UInt16 pid, StringBuilder deviceString, UInt16 options);
        /// <summary>
        /// The same string query as CsHidUart_GetString, but on an opened handle; deviceString must
        /// have capacity reserved before the call.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetOpenedString(IntPtr device, StringBuilder deviceString, UInt16 options);
        /// <summary>
        /// Picks the string by stringIndex rather than by an options code, on an unopened device
        /// found by index, VID and PID.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetIndexedString(UInt32 deviceNum, UInt16 vid, UInt16 pid, UInt32 stringIndex, StringBuilder deviceString);
        /// <summary>
        /// Handle-based form of CsHidUart_GetIndexedString; the StringBuilder is filled in place.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetOpenedIndexedString(IntPtr device, UInt32 stringIndex, StringBuilder deviceString);
        /// <summary>
        /// The three ids come back through ref. C# requires the caller to assign them before the
        /// call, even though the library overwrites them.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetAttributes(UInt32 deviceNum, UInt16 vid, UInt16 pid, ref UInt16 deviceVid, ref UInt16 devicePid, ref UInt16 deviceReleaseNumber);
        /// <summary>
        /// Handle-based form of CsHidUart_GetAttributes.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetOpenedAttributes(IntPtr device, ref UInt16 deviceVid, ref UInt16 devicePid, ref UInt16 deviceReleaseNumber);
        /// <summary>
        /// device receives the new handle through ref. deviceNum counts from 0 up to the count
        /// CsHidUart_GetNumDevices gave for the same VID and PID, as UsbHidApi's loops do.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_Open(ref System.IntPtr device, UInt32 deviceNum, UInt16 vid, UInt16 pid);
        /// <summary>
        /// The handle is passed by value, so Close cannot clear the caller's IntPtr; the caller has
        /// to discard it.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_Close(System.IntPtr device);
        /// <summary>
        /// opened is a ref bool, which P/Invoke marshals by default as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_IsOpened(System.IntPtr device, ref bool opened);

        // Enable Switch
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetUartEnable(IntPtr device, bool enable);
        /// <summary>
        /// Reads back, through ref bool, the switch set by CsHidUart_SetUartEnable.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetUartEnable(IntPtr device, ref bool enable);

        // Data Transfer
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_Read(IntPtr device, IntPtr buffer, UInt32 numBytesToRead, ref UInt32 numBytesRead);
        /// <summary>
        /// buffer is a managed array here, while CsHidUart_Read takes a raw IntPtr that must point
        /// at unmanaged memory of at least numBytesToRead bytes. numBytesToWrite must not exceed
        /// buffer.Length. The count written comes back through ref.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_Write(IntPtr device, Byte[] buffer, UInt32 numBytesToWrite, ref UInt32 numBytesWritten);
        /// <summary>
        /// The two bools choose the directions to flush, so one or both can be cleared in a single
        /// call.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_FlushBuffers(IntPtr device, bool flushTransmit, bool flushReceive);
        /// <summary>
        /// Takes only the handle.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_CancelIo(IntPtr device);
        /// <summary>
        /// Both timeouts are set together; CsHidUart_GetTimeouts returns the same pair through ref.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetTimeouts(IntPtr device, UInt32 readTimeout, UInt32 writeTimeout);
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetTimeouts(IntPtr device, ref UInt32 readTimeout, ref UInt32 writeTimeout);
        /// <summary>
        /// Four outputs through ref: two ushort FIFO sizes and two status bytes, all assigned by
        /// the caller before the call.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetUartStatus(IntPtr device, ref UInt16 transmitFifoSize, ref UInt16 receiveFifoSize, ref byte errorStatus, ref byte lineBreakStatus);

        // UART Configuration
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetUartConfig(IntPtr device, UInt32 baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl);
        /// <summary>
        /// Returns SetUartConfig's arguments through ref. The bytes can be cast back to
        /// UartDataBits, UartParity, UartStopBits and UartFlowControl to read them.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetUartConfig(IntPtr device, ref UInt32 baudRate, ref byte dataBits, ref byte parity, ref byte stopBits, ref byte flowControl);
        /// <summary>
        /// duration is one byte, so it ranges from 0 to 255.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_StartBreak(IntPtr device, byte duration);
        /// <summary>
        /// Pairs with CsHidUart_StartBreak on the same handle.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_StopBreak(IntPtr device);
        /// <summary>
        /// Takes only the handle.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_Reset(IntPtr device);

        // UART GPIO
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_ReadLatch(IntPtr device, ref UInt16 latchValue);
        /// <summary>
        /// Both arguments are 16-bit, the same width as the value CsHidUart_ReadLatch returns.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_WriteLatch(IntPtr device, UInt16 latchValue, UInt16 latchMask);

        // Miscellaneous Functions
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetPartNumber(IntPtr device, ref byte partNumber, ref byte version);
        /// <summary>
        /// Needs no device handle; major, minor and release come back through ref.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetLibraryVersion(ref byte major, ref byte minor, ref bool release);
        /// <summary>
        /// Same shape as CsHidUart_GetLibraryVersion, and likewise needs no device.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetHidLibraryVersion(ref byte major, ref byte minor, ref bool release);
        /// <summary>
        /// guid is a raw pointer, so the caller must pass 16 bytes of unmanaged memory, the size of
        /// a GUID, for the library to fill.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetHidGuid(IntPtr guid);
        #endregion

        #region HID UART NVM Instructions
        /// <summary>
        /// lockCode is a UInt16, typically built by ORing HidLocks members.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetLock(IntPtr device, UInt16 lockCode);
        /// <summary>
        /// The code comes back through ref and can be tested against HidLocks bits.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetLock(IntPtr device, ref UInt16 lockCode);
        /// <summary>
        /// releaseVersion is 16-bit and the other settings are single bytes; an OR of
        /// UsbFlushBuffers bits fits the flushBuffers byte.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetUsbConfig(IntPtr device, UInt16 vid, UInt16 pid, byte power, byte powerMode, UInt16 releaseVersion, byte flushBuffers, byte mask);
        /// <summary>
        /// Returns the same fields as CsHidUart_SetUsbConfig through ref, without the mask.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetUsbConfig(IntPtr device, ref UInt16 vid, ref UInt16 pid, ref byte power, ref byte powerMode, ref UInt16 releaseVersion, ref byte flushBuffers);
        /// <summary>
        /// With no CharSet given, DllImport marshals the string as ANSI. strlen is a byte, so no
        /// length above 255 can be given.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetManufacturingString(IntPtr device, string manufacturingString, byte strlen);
        /// <summary>
        /// strlen is ref and comes back with the length written; the StringBuilder needs capacity
        /// before the call.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetManufacturingString(IntPtr device, StringBuilder manufacturingString, ref byte strlen);
        /// <summary>
        /// Same marshalling as CsHidUart_SetManufacturingString: an ANSI string with a byte length.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetProductString(IntPtr device, string productString, byte strlen);
        /// <summary>
        /// Same pattern as CsHidUart_GetManufacturingString.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetProductString(IntPtr device, StringBuilder productString, ref byte strlen);
        /// <summary>
        /// Same ANSI string and byte length as the other string setters.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetSerialString(IntPtr device, string serialString, byte strlen);
        /// <summary>
        /// Same pattern as the other string getters.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetSerialString(IntPtr device, StringBuilder serialString, ref byte strlen);
        /// <summary>
        /// [Out] makes the marshaller copy the library's writes back into pinConfig, so the caller
        /// allocates the array at the size the library fills.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_GetPinConfig(IntPtr device, [Out] byte[] pinConfig, ref bool useSuspendValues, ref UInt16 suspendValue, ref UInt16 suspendMode, ref byte rs485Level, ref byte clkDiv);
        /// <summary>
        /// pinConfig has no [Out], so the array is only read by the call.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsHidUart_SetPinConfig(IntPtr device, byte[] pinConfig, bool useSuspendValues, UInt16 suspendValue, UInt16 suspendMode, byte rs485Level, byte clkDiv);
        #endregion

        #region SPI API Function Prototypes
        // Information Functions
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetVersions(IntPtr device, ref byte api_version, ref byte fw_version, ref byte config_version);
        /// <summary>
        /// Same shape as CsHidUart_SetPinConfig, without the rs485Level byte.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_SetPinConfig(IntPtr device, byte[] pinConfig, bool useSuspendValues, ushort suspendValue, ushort suspendMode, byte clkDiv);
        /// <summary>
        /// [Out] copies the filled pin array back to the caller's array; the other values return
        /// through ref.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetPinConfig(IntPtr device, [Out] byte[] pinConfig, ref bool useSuspendValues, ref ushort suspendValue, ref ushort suspendMode, ref byte clkDiv);
        /// <summary>
        /// One status byte comes back through ref.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetDeviceStatus(IntPtr device, ref byte pCP2114Status);
        /// <summary>
        /// tDeviceCaps is passed by ref, so its managed layout must match the native struct field
        /// for field.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetDeviceCaps(IntPtr device, ref tDeviceCaps pCP2114CapsStruct);

        // Allows overriding the RAM Config stored in Flash  
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_SetRamConfig(IntPtr device, ref _RAM_CONFIG_STRUCT pCP2114RamConfigStruct);
        /// <summary>
        /// Reads into the same struct type that CsCP2114_SetRamConfig writes from.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetRamConfig(IntPtr device, ref _RAM_CONFIG_STRUCT pCP2114RamConfigStruct);

        // Set DAC registers
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_SetDacRegisters(IntPtr device, byte[] pDacConfigBuffer, byte dacConfigBufferLength);
        /// <summary>
        /// [Out] copies the registers back into pDacConfigBuffer, which the caller allocates large
        /// enough for dacRegistersToRead entries.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_GetDacRegisters(IntPtr device, byte dacStartAddress, byte dacRegistersToRead, [Out] byte[] pDacConfigBuffer);

        // Create an OTP config, that may either be retained in the API DLL or passed into the 
        // CsCP2114_WriteOtpConfigBlock() function call
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_CreateOtpConfig(IntPtr device, ushort configBufferLength, [Out] byte[] pConfigBuffer);
        /// <summary>
        /// cp2114ConfigNumber is a single byte.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_SetBootConfig(IntPtr device, byte cp2114ConfigNumber);

        // Read and Write to OTP/ Flash
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_ReadOTP(IntPtr device, UInt32 cp2114Address, [Out] byte[] pReadBuffer, UInt32 ReadLength);
        /// <summary>
        /// writeLength is given apart from the array, so it must not exceed pWriteBuffer.Length.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_WriteOTP(IntPtr device, UInt32 cp2114Address, byte[] pWriteBuffer, UInt32 writeLength);

        // I2C Interface Control
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_I2cWriteData(IntPtr device, byte slaveAddress, byte[] pWriteBuffer, byte writeLength);
        /// <summary>
        /// Takes a write buffer and an [Out] read buffer; both lengths are bytes, so each is capped
        /// at 255.
        /// </summary>
        [DllImport("HidUsb_CP2110.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CsCP2114_I2cReadData(IntPtr device, byte slaveAddress, byte[] pWriteBuffer, byte WriteLength, [Out] byte[] pReadBuffer, byte ReadLength);
        #endregion
        #endregion
    }
}
