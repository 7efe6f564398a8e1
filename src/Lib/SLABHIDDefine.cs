using System;

namespace WelsaTia.Lib
{
    /// <summary>
    /// Raw integer codes for the USB-to-serial bridge library: status codes returned by its calls,
    /// option and mode values passed to them, and CP2114 report identifiers. Values must match the
    /// native library exactly, so none may be renumbered.
    /// </summary>
    public class SLABHIDDefine
    {
        #region HID_UART Enums

        ///
        /// HID UART library success and error codes.
        ///
        // Success
        public const int HID_UART_SUCCESS = 0x00;
        // Device not found
        public const int HID_UART_DEVICE_NOT_FOUND = 0x01;
        // Invalid device handle
        public const int HID_UART_INVALID_HANDLE = 0x02;
        // Invalid device object
        public const int HID_UART_INVALID_DEVICE_OBJECT = 0x03;
        // Bad input parameter to DLL function
        public const int HID_UART_INVALID_PARAMETER = 0x04;
        // Request is larger than max report size
        public const int HID_UART_INVALID_REQUEST_LENGTH = 0x05;
        // Data read error
        public const int HID_UART_READ_ERROR = 0x10;
        // Data write error
        public const int HID_UART_WRITE_ERROR = 0x11;
        // Read operation timed out
        public const int HID_UART_READ_TIMED_OUT = 0x12;
        // Write operation timed out
        public const int HID_UART_WRITE_TIMED_OUT = 0x13;
        // Device communication error
        public const int HID_UART_DEVICE_IO_FAILED = 0x14;
        // Error accessing USB device
        public const int HID_UART_DEVICE_ACCESS_ERROR = 0x15;
        // Feature not supported by this device’s version
        public const int HID_UART_DEVICE_NOT_SUPPORTED = 0x16;
        // Invalid configuration version
        public const int HID_UART_INVALID_CONFIG_VERSION = 0x17;
        // Unknown error has occurred
        public const int HID_UART_UNKNOWN_ERROR = 0xFF;
        ///
        /// GetString options
        ///
        public const int HID_UART_GET_VID_STR = 0x01;
        /// <summary>
        /// Selectors for which device string to fetch; the buffer for any of them should hold
        /// HID_UART_DEVICE_STRLEN characters.
        /// </summary>
        public const int HID_UART_GET_PID_STR = 0x02;
        public const int HID_UART_GET_PATH_STR = 0x03;
        public const int HID_UART_GET_SERIAL_STR = 0x04;
        public const int HID_UART_GET_MANUFACTURER_STR = 0x05;
        public const int HID_UART_GET_PRODUCT_STR = 0x06;
        // Device string size
        public const int HID_UART_DEVICE_STRLEN = 260;
        ///
        /// Parity errors
        ///
        public const int HID_UART_PARITY_ERROR = 0x01;
        /// <summary>
        /// Bit flags that can be set together in one returned error value, for example 0x03 for
        /// parity plus overrun.
        /// </summary>
        public const int HID_UART_OVERRUN_ERROR = 0x02;
        ///
        /// Line break settings
        ///
        // No break
        public const int HID_UART_LINE_BREAK_INACTIVE = 0x00;
        // Line break
        public const int HID_UART_LINE_BREAK_ACTIVE = 0x01;
        ///
        /// Data bits
        ///
        public const int HID_UART_FIVE_DATA_BITS = 0x00;
        /// <summary>
        /// These are codes, not counts: eight data bits is sent as 3, not 8.
        /// </summary>
        public const int HID_UART_SIX_DATA_BITS = 0x01;
        public const int HID_UART_SEVEN_DATA_BITS = 0x02;
        public const int HID_UART_EIGHT_DATA_BITS = 0x03;
        ///
        /// Parity
        ///
        public const int HID_UART_NO_PARITY = 0x00;
        /// <summary>
        /// Sequential codes, not bit flags, so they must not be combined.
        /// </summary>
        public const int HID_UART_ODD_PARITY = 0x01;
        public const int HID_UART_EVEN_PARITY = 0x02;
        public const int HID_UART_MARK_PARITY = 0x03;
        public const int HID_UART_SPACE_PARITY = 0x04;
        ///
        /// Stop bits
        ///
        public const int HID_UART_SHORT_STOP_BIT = 0x00;
        /// <summary>
        /// Codes, not bit counts; UartConfig(rate) uses the short stop bit.
        /// </summary>
        public const int HID_UART_LONG_STOP_BIT = 0x01;
        ///
        /// Flow control
        ///
        public const int HID_UART_NO_FLOW_CONTROL = 0x00;
        public const int HID_UART_RTS_CTS_FLOW_CONTROL = 0x01;
        ///
        /// Read sizing limits
        ///
        public const int HID_UART_MIN_READ_SIZE = 1;
        /// <summary>
        /// Reads outside 1 to 32768 bytes, or writes outside 1 to 4096 bytes, fall outside these
        /// limits.
        /// </summary>
        public const int HID_UART_MAX_READ_SIZE = 32768;
        ///
        /// Write sizing limits
        ///
        public const int HID_UART_MIN_WRITE_SIZE = 1;
        public const int HID_UART_MAX_WRITE_SIZE = 4096;

        /// <summary>
        /// Part-number values; the CP2114 value equals PART_NUMBER below.
        /// </summary>
        public const int HID_UART_PART_CP2110 = 0x0A;
        public const int HID_UART_PART_CP2114 = 0x0E;
        #endregion
        #region HID_UART Structs
        ///
        /// HID UART lock bit flags
        ///
        // GetManufactingStr 1
        public const int HID_UART_LOCK_PRODUCT_STR_1 = 0x0001;
        // GetManufactingStr 2
        public const int HID_UART_LOCK_PRODUCT_STR_2 = 0x0002;
        // GetSerialString
        public const int HID_UART_LOCK_SERIAL_STR = 0x0004;
        // GetPinConfig
        public const int HID_UART_LOCK_PIN_CONFIG = 0x0008;
        // GetVidPid (VID)
        public const int HID_UART_LOCK_VID = 0x0100;
        // GetVidPid (PID)
        public const int HID_UART_LOCK_PID = 0x0200;
        // USB Power Setting
        public const int HID_UART_LOCK_POWER = 0x0400;
        // USB Power Mode setting
        public const int HID_UART_LOCK_POWER_MODE = 0x0800;
        // USB Release Version
        public const int HID_UART_LOCK_RELEASE_VERSION = 0x1000;
        // USB Flush Buffers setting
        public const int HID_UART_LOCK_FLUSH_BUFFERS = 0x2000;
        // SetManufactingStr 1
        public const int HID_UART_LOCK_MFG_STR_1 = 0x4000;
        // SetManufactingStr 2
        public const int HID_UART_LOCK_MFG_STR_2 = 0x8000;

        ///
        /// HID UART lock field flags
        ///
        // Enables customization
        public const int HID_UART_LOCK_UNLOCKED = 0x01;
        // Disables any future customizations
        public const int HID_UART_LOCK_LOCKED = 0x00;

        ///
        /// HID UART power settings
        ///
        // Maximum configurable bus power setting (mA)
        public const int HID_UART_BUS_POWER_MAX = 250;
        // Device-powered USB configuration
        public const int HID_UART_BUS_POWER = 0x00;
        // Regulator-powered, device vreg disabled
        public const int HID_UART_SELF_POWER_VREG_DIS = 0x01;
        // Regulator-powered, device vreg enabled
        public const int HID_UART_SELF_POWER_VREG_EN = 0x02;

        ///
        /// HID UART FLush Buffer settings for UART TX and RX
        ///
        public const int HID_UART_FLUSH_TX_OPEN = 0x01;
        /// <summary>
        /// Bit flags combined into one byte, for example 0x05 flushes both TX and RX on open.
        /// </summary>
        public const int HID_UART_FLUSH_TX_CLOSE = 0x02;
        public const int HID_UART_FLUSH_RX_OPEN = 0x04;
        public const int HID_UART_FLUSH_RX_CLOSE = 0x08;

        ///
        /// HID UART mask values
        ///
        public const int HID_UART_SET_VID = 0x01;
        /// <summary>
        /// Bit flags chosen with OR to say which UsbConfig fields get programmed; unset fields are
        /// left alone.
        /// </summary>
        public const int HID_UART_SET_PID = 0x02;
        public const int HID_UART_SET_POWER = 0x04;
        public const int HID_UART_SET_POWER_MODE = 0x08;
        public const int HID_UART_SET_RELEASE_VERSION = 0x10;
        public const int HID_UART_SET_FLUSH_BUFFERS = 0x20;
        /// <summary>
        /// Ignore and program are a separate pair of values, and program shares 0x01 with the VID
        /// flag.
        /// </summary>
        public const int HID_UART_SET_IGNORE = 0x00;
        public const int HID_UART_SET_PROGRAM = 0x01;

        ///
        /// HID UART Configuration sizing
        ///
        // Manufacturing string max length
        public const int HID_UART_MFG_STRLEN = 62;
        // Product string max length
        public const int HID_UART_PRODUCT_STRLEN = 62;
        // Serial string max length
        public const int HID_UART_SERIAL_STRLEN = 30;

        ///
        /// HID UART GPIO Pin Settings
        ///
        // Value is read by Get
        public const int HID_UART_GPIO_MODE_INPUT = 0x00;
        // Value is driven by output by Set
        public const int HID_UART_GPIO_MODE_OUTPUT_OD = 0x01;
        // Value is driven by output by Set
        public const int HID_UART_GPIO_MODE_OUTPUT_PP = 0x02;
        // Pin is dedicated to pin-specific special function
        public const int HID_UART_GPIO_MODE_FUNCTION1 = 0x03;
        // Pin is dedicated to pin-specific special function
        public const int HID_UART_GPIO_MODE_FUNCTION2 = 0x04;

        // Value of Suspend signal when inactive. Note: when suspended,
        // this signal transitions to the value set by HIDUART_SetSuspendValues.
        public const int HID_UART_VALUE_SUSPEND_LO = 0x00; // Low
        /// <summary>
        /// Inactive level of the Suspend pin; during suspend the pin takes the values set
        /// separately.
        /// </summary>
        public const int HID_UART_VALUE_SUSPEND_HI = 0x01; // High

        // Drive mode of Suspend signal when inactive. Note: when suspended,
        // this signal transitions to the mode set by HIDUART_SetSuspendValues.
        public const int HID_UART_MODE_SUSPEND_OD = 0x00; // Open Drain
        /// <summary>
        /// Inactive drive mode of the Suspend pin.
        /// </summary>
        public const int HID_UART_MODE_SUSPEND_PP = 0x01; // Push Pull

        // Polarity of RS485 signal. The RS485 signal is always push-pull,
        // and is high when a Transmit is in progress.
        public const int HID_UART_MODE_RS485_ACTIVE_LO = 0x00; // Active Low
        /// <summary>
        /// Selects only the polarity; the pin is always push-pull.
        /// </summary>
        public const int HID_UART_MODE_RS485_ACTIVE_HI = 0x01; // Active High

        ///
        /// CP2110 HID UART Pin Definitions
        ///
        // GPIO.0 index in pinConfig array
        public const int CP2110_INDEX_GPIO_0_CLK = 0x0;
        // GPIO.1 (RTS) index in pinConfig array
        public const int CP2110_INDEX_GPIO_1_RTS = 0x1;
        // GPIO.2 (CTS) index in pinConfig array
        public const int CP2110_INDEX_GPIO_2_CTS = 0x2;
        // GPIO.3 (RS485) index in pinConfig array
        public const int CP2110_INDEX_GPIO_3_RS485 = 0x3;
        // GPIO.4 index in pinConfig array
        public const int CP2110_INDEX_GPIO_4_TX_TOGGLE = 0x4;
        // GPIO.5 index in pinConfig array
        public const int CP2110_INDEX_GPIO_5_RX_TOGGLE = 0x5;
        // GPIO.6 index in pinConfig array
        public const int CP2110_INDEX_GPIO_6 = 0x6;
        // GPIO.7 index in pinConfig array
        public const int CP2110_INDEX_GPIO_7 = 0x7;
        // GPIO.8 index in pinConfig array
        public const int CP2110_INDEX_GPIO_8 = 0x8;
        // GPIO.9 index in pinConfig array
        public const int CP2110_INDEX_GPIO_9 = 0x9;
        // TX index in pinConfig array
        public const int CP2110_INDEX_TX = 0xA;
        // Suspend index in pinConfig array
        public const int CP2110_INDEX_SUSPEND = 0xB;
        // Suspend# index in pinConfig array
        public const int CP2110_INDEX_SUSPEND_BAR = 0xC;
        // Size of pin config array
        public const int CP2110_PIN_CONFIG_SIZE = 0xD;

        ///
        /// CP2110 HID UART Pin Masks (for asserting multiple pins).
        /// The HIDUART_SetPinConfig zeroes any bit not present in the masks.
        ///
        // GPIO.0 mask
        public const int CP2110_MASK_GPIO_0_CLK = 0x0001;
        // GPIO.1 (RTS) mask
        public const int CP2110_MASK_GPIO_1_RTS = 0x0002;
        // GPIO.2 (CTS) mask
        public const int CP2110_MASK_GPIO_2_CTS = 0x0004;
        // GPIO.3 (RS485) mask
        public const int CP2110_MASK_GPIO_3_RS485 = 0x0008;
        // TX mask
        public const int CP2110_MASK_TX = 0x0010;
        // RX mask
        public const int CP2110_MASK_RX = 0x0020;
        // GPIO.4 mask
        public const int CP2110_MASK_GPIO_4_TX_TOGGLE = 0x0040;
        // GPIO.5 mask
        public const int CP2110_MASK_GPIO_5_RX_TOGGLE = 0x0080;
        // Suspend# mask
        public const int CP2110_MASK_SUSPEND_BAR = 0x0100;
        // GPIO.6 mask
        public const int CP2110_MASK_GPIO_6 = 0x0400;
        // GPIO.7 mask
        public const int CP2110_MASK_GPIO_7 = 0x0800;
        // GPIO.8 mask
        public const int CP2110_MASK_GPIO_8 = 0x1000;
        // GPIO.9 mask
        public const int CP2110_MASK_GPIO_9 = 0x2000;
        /// <summary>
        /// Bit 0x0200 is not used by any pin mask, so masks are not a plain shift of the pin
        /// indices.
        /// </summary>
        public const int CP2110_MASK_SUSPEND = 0x4000;
        #endregion
        #region CP2114 Definitions
        //CP2114 DAC settings
        ///
        /// Part Number (PN) Field Byte Description
        ///
        public const int PART_NUMBER = (0x0E);

        ///
        /// Firmware Version (VER) Field Byte Description
        ///
        public const int FIRMWARE_VERSION = (0x08);

        ///
        /// Development API Version (DEV_VER) Field Byte Description
        ///
        public const int DEV_API_VERSION = (0x06);

        ///
        /// Configuration Format Version (CFG_VER) Field Byte Description
        ///
        public const int CFG_FMT_VERSION = (0x02);

        ///
        /// Chip Configuration Memory Address Map
        ///
        public const int DEFAULTDATA_ADDRESS = (0x6600);
        /// <summary>
        /// The user area starts 0x200 bytes after the default area.
        /// </summary>
        public const int USERDATA_ADDRESS = (0x6800);

        ///
        /// Miscellaneous
        ///
        // 6 kB of custom configuration
        public const int CUSTOM_DATA_SIZE = (0x1800);

        //Config status error codes

        // User entered an invalid ordinal number.
        public const int kInvalidConfigNumber = 0x20;
        // All boot indices are depleted: reset is required.
        public const int kBootIndicesDepleted = 0x21;
        // User requested full configuration by bypassing default.
        public const int kRequestedConfigNotPresent = 0x22;
        // User requested a full configuration containing an invalid tag.
        public const int kRequestedConfigInvalid = 0x23;
        // All full config pointers are depleted : reset is required.
        public const int kConfigPointersDepleted = 0x24;
        // Configuration space is depleted : reset is required(erase & cc).
        public const int kConfigSpaceDepleted = 0x25;
        // User tried to change the boot index but failed / unneeded.
        public const int kBootIndexUnchanged = 0x26;
        // User tried to change a config but failed / unneeded.
        public const int kConfigUnchanged = 0x27;
        // User provided an invalid 32 bit identifier.
        public const int kConfigInvalidConfigIdentifier = 0x28;
        // User provided one or more invalid configuration parameters.
        public const int kConfigSettingsInvalid = 0x29;
        // Config format version is earlier than a required firmware change.
        public const int kUnsupportedConfigFormat = 0x2A;

        /// <summary>
        /// Status codes in the 0x40 range for cached parameter transfers.
        /// </summary>
        public const int kInvalidNumberOfCachedParams = 0x40;
        public const int kUnexpectedCacheData = 0x41;

        // Bus is busy and not available for a transfer
        public const int kI2cBusy = 0x50;
        // I2C read/write attempt timed out
        public const int kI2cTimeout = 0x51;
        // Must execute a read transfer to obtain an I2C token before writing
        public const int kI2cInvalidToken = 0x52;
        // Requested write length is larger than maximum or is zero
        public const int kI2cInvalidWriteLength = 0x53;
        // Requested configuration length is larger than maximum or is zero
        public const int kI2cInvalidConfigLength = 0x54;
        // Bus appears stuck with SCL maintained low by external device
        public const int kI2cSclStuckLow = 0x55;
        // Bus appears stuck with SDA maintained low by external device
        public const int kI2cSdaStuckLow = 0x56;

        /// <summary>
        /// Four of these values are also report IDs listed below (0x40-0x42 in other sections), so
        /// the meaning depends on context.
        /// </summary>
        public const int SIZE_DEVICE_CAPS = 5;
        public const int CP2114_CONFIG_VERSION_B01 = 1;
        public const int CP2114_CONFIG_VERSION_B02 = 2;
        /// <summary>
        /// RAM configuration lengths in bytes; B01 and B02 sizes must stay within 63.
        /// </summary>
        public const int MAX_RAM_CONFIG_SIZE = 63;
        public const int RAM_CONFIG_SIZE_B01 = 30;
        public const int RAM_CONFIG_SIZE_B02 = 50;
        /// <summary>
        /// Report IDs for feature requests; GETSET entries serve both reading and writing.
        /// </summary>
        public const int RESET_DEVICE = 0x40;
        public const int GETSET_UART_ENABLE = 0x41;
        public const int GET_UART_STATUS = 0x42;
        public const int PURGE_FIFOS = 0x43;
        public const int GET_GPIO_VALUES = 0x44;
        public const int SET_GPIO_VALUES = 0x45;
        public const int GET_VER_INFO = 0x46;
        public const int GETSET_LOCK_BYTE = 0x47;
        public const int GETSET_UART_CONFIG = 0x50;
        public const int TRANS_LINE_BREAK = 0x51;
        public const int STOP_LINE_BREAK = 0x52;
        public const int GETSET_USB_CONFIG = 0x60;
        public const int GETSET_MANU1 = 0x61;
        public const int GETSET_MANU2 = 0x62;
        public const int GETSET_PROD1 = 0x63;
        public const int GETSET_PROD2 = 0x64;
        public const int GETSET_SERSTR = 0x65;
        public const int GETSET_PIN_CONFIG = 0x66;
        public const int GET_DEVICE_STATUS = 0x70;
        public const int GET_DEVICE_CAPS = 0x71;
        public const int GET_RAM_CONFIG = 0x72;
        public const int SET_RAM_CONFIG = 0x73;
        public const int SET_DAC_REGISTERS = 0x74;
        public const int GET_DAC_REGISTERS = 0x75;
        public const int GET_OTP_CONFIG = 0x76;
        public const int GET_DEVICE_VERSIONS = 0x77;
        public const int CREATE_OTP_CONFIG = 0x78;
        public const int SET_BOOT_CONFIG = 0x79;
        public const int SET_PARAMS_FOR_NEXT_GET = 0x7A;
        public const int GET_OTP_ALLCONFIG = 0x7B;
        public const int SET_OTP_ALLCONFIG = 0x7C;
        public const int I2C_WRITE_DATA = 0x7D;
        public const int I2C_READ_DATA = 0x7E;
        public const int BUTTON_EVENT = 0x80;
        #endregion
    }
}
