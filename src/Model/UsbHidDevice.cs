/*
 * Wraps one USB HID-to-UART bridge reached through the native SLABHIDMethod calls, all of which
 * take the handle stored in device. The constructor opens the bridge by index, VID and PID and
 * caches its descriptor strings; after that, reads, writes, flushes and configuration calls pass
 * through, and most of the bool-returning ones report true only when the native status is 0. Reads
 * gather 512-byte chunks into one array, and the string helpers convert with Encoding.Default in
 * both directions.
 */
namespace WelsaTia.Model
{
    using WelsaTia.Lib;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    public class UsbHidDevice : IDisposable
    {
        /// <summary>
        /// Kept so Open can reopen the same device later.
        /// </summary>
        private uint index;
        /// <summary>
        /// Native handle filled in by CsHidUart_Open; every other call in this class passes it
        /// back.
        /// </summary>
        private IntPtr device;
        public ushort VID { get; private set; }
        public ushort PID { get; private set; }
        public string SerialNumber { get; private set; }
        public string Product { get; private set; }
        public string Manufacturer { get; private set; }
        public string ID { get; private set; }
        public uint ReadTimeOut
        {
            get
            {
                uint readTimeout = 0;
                uint writeTimeout = 0;
                SLABHIDMethod.CsHidUart_GetTimeouts(this.device, ref readTimeout, ref writeTimeout);
                return readTimeout;
            }
            // The native setter takes both timeouts at once, so the current write timeout is read
            // first and sent back unchanged; WriteTimeOut does the same for the read timeout.
            set
            {
                uint readTimeout = value;
                uint writeTimeout = this.WriteTimeOut;
                SLABHIDMethod.CsHidUart_SetTimeouts(this.device, readTimeout, writeTimeout);
            }
        }
        public uint WriteTimeOut
        {
            get
            {
                uint readTimeout = 0;
                uint writeTimeout = 0;
                SLABHIDMethod.CsHidUart_GetTimeouts(this.device, ref readTimeout, ref writeTimeout);
                return writeTimeout;
            }
            set
            {
                uint readTimeout = this.ReadTimeOut;
                uint writeTimeout = value;
                SLABHIDMethod.CsHidUart_SetTimeouts(this.device, readTimeout, writeTimeout);
            }
        }
        /// <summary>
        /// Throws with the native error code if opening fails. One builder and length variable
        /// serve all three descriptor strings, cleared in between, and ID joins VID and PID as four
        /// uppercase hex digits each with the serial; for example 0x1234, 0xABCD and serial 'S1'
        /// give '1234-ABCD-S1'.
        /// </summary>
        public UsbHidDevice(uint index, ushort vid, ushort pid)
        {
            this.VID = vid;
            this.PID = pid;
            this.index = index;
            int result = SLABHIDMethod.CsHidUart_Open(ref this.device, index, vid, pid);
            if (result != 0)
            {
                throw new Exception(string.Format("Open USB HID Fail, Error Code:{0}", result));
            }
            StringBuilder str = new StringBuilder(0x200);
            byte length = 0;
            SLABHIDMethod.CsHidUart_GetManufacturingString(this.device, str, ref length);
            this.Manufacturer = str.ToString();
            str.Clear();
            SLABHIDMethod.CsHidUart_GetProductString(this.device, str, ref length);
            this.Product = str.ToString();
            str.Clear();
            SLABHIDMethod.CsHidUart_GetSerialString(this.device, str, ref length);
            this.SerialNumber = str.ToString();
            this.ID = $"{vid:X4}-{pid:X4}-";
            this.ID += this.SerialNumber;
        }

        /// <summary>
        /// Any exception from the native close is turned into false.
        /// </summary>
        public bool Close()
        {
            try
            {
                return (SLABHIDMethod.CsHidUart_Close(this.device) == 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Closes only when a handle exists and the native layer reports it open, so a device
        /// already closed is not closed again.
        /// </summary>
        public void Dispose()
        {
            if ((this.device != IntPtr.Zero) && this.IsOpen)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Flush sets both flags; FlushRx sets only the second and FlushTx only the first.
        /// </summary>
        public bool Flush()
        {
            return (SLABHIDMethod.CsHidUart_FlushBuffers(this.device, true, true) == 0);
        }

        public bool FlushRx()
        {
            return (SLABHIDMethod.CsHidUart_FlushBuffers(this.device, false, true) == 0);
        }

        public bool FlushTx()
        {
            return (SLABHIDMethod.CsHidUart_FlushBuffers(this.device, true, false) == 0);
        }

        /// <summary>
        /// The locals start with preset values and are passed by ref for the native call to
        /// overwrite; the raw bytes are then cast to the UartConfig enum types.
        /// </summary>
        public UartConfig GetConfig()
        {
            uint baudrate = 115200;
            byte dataBits = SLABHIDDefine.HID_UART_EIGHT_DATA_BITS;
            byte parity = SLABHIDDefine.HID_UART_NO_PARITY;
            byte stopBits = SLABHIDDefine.HID_UART_LONG_STOP_BIT;
            byte flowControl = SLABHIDDefine.HID_UART_NO_FLOW_CONTROL;
            SLABHIDMethod.CsHidUart_GetUartConfig(this.device, ref baudrate, ref dataBits, ref parity, ref stopBits, ref flowControl);
            UartConfig config = new UartConfig();
            config.baudrate = baudrate;
            config.dataBits = (UartDataBits)dataBits;
            config.parity = (UartParity)parity;
            config.stopBits = (UartStopBits)stopBits;
            config.flowControl = (UartFlowControl)flowControl;
            return config;
        }

        /// <summary>
        /// Fresh reads from the device into a 256-character buffer; the properties cached by the
        /// constructor are not updated.
        /// </summary>
        public string GetManufacturingString()
        {
            StringBuilder str = new StringBuilder(0x100);
            byte length = 0;
            SLABHIDMethod.CsHidUart_GetManufacturingString(this.device, str, ref length);
            return str.ToString();
        }

        public string GetProductString()
        {
            StringBuilder str = new StringBuilder(0x100);
            byte length = 0;
            SLABHIDMethod.CsHidUart_GetProductString(this.device, str, ref length);
            return str.ToString();
        }

        public string GetSerialString()
        {
            StringBuilder str = new StringBuilder(0x100);
            byte length = 0;
            SLABHIDMethod.CsHidUart_GetSerialString(this.device, str, ref length);
            return str.ToString();
        }

        /// <summary>
        /// The raw lock bits are wrapped in a HidUartLock without being decoded.
        /// </summary>
        public HidUartLock GetLock()
        {
            ushort hidlock = 0;
            SLABHIDMethod.CsHidUart_GetLock(this.device, ref hidlock);
            HidUartLock uartLock = new HidUartLock();
            uartLock.hidlock = hidlock;
            return uartLock;
        }

        public UsbConfig GetUsbConfig()
        {
            ushort vid = 0;
            ushort pid = 0;
            byte power = 0;
            byte powermode = 0;
            ushort releaseVersion = 0;
            byte flushBuffers = 0;
            SLABHIDMethod.CsHidUart_GetUsbConfig(this.device, ref vid, ref pid, ref power, ref powermode, ref releaseVersion, ref flushBuffers);
            UsbConfig config = new UsbConfig();
            config.vid = vid;
            config.pid = pid;
            config.power = power;
            config.powermode = (UsbPowerMode)powermode;
            config.releaseVersion = releaseVersion;
            config.flushBuffers = (UsbFlushBuffers)flushBuffers;
            return config;
        }

        /// <summary>
        /// True at once if the handle is already open; otherwise it reopens with the index, VID and
        /// PID from the constructor, and the descriptor properties are not read again.
        /// </summary>
        public bool Open()
        {
            return (((this.device != IntPtr.Zero) && this.IsOpen) || (SLABHIDMethod.CsHidUart_Open(ref this.device, this.index, this.VID, this.PID) == 0));
        }

        /// <summary>
        /// Reads in 512-byte chunks until a short chunk or a read time-out ends it; data that
        /// arrives with the time-out is still kept.
        /// </summary>
        public byte[] Read()
        {
            uint dataBytesToRead = 0x200;
            uint numBytesRead = 0;
            int totalBytesRead = 0;
            List<byte[]> chunks = new List<byte[]>();
            int status;
            do
            {
                // Zeroed before each call, so the loop condition sees 0 unless the native call
                // reports bytes.
                numBytesRead = 0;
                // A fresh unmanaged buffer per chunk, freed after the copy whatever the status
                // was.
                IntPtr destination = Marshal.AllocHGlobal((int)dataBytesToRead);
                status = SLABHIDMethod.CsHidUart_Read(this.device, destination, dataBytesToRead, ref numBytesRead);
                // Any other status adds no chunk.
                if ((status == 0) || (status == SLABHIDDefine.HID_UART_READ_TIMED_OUT))
                {
                    totalBytesRead += (int)numBytesRead;
                    byte[] chunk = new byte[(int)numBytesRead];
                    Marshal.Copy(destination, chunk, 0, (int)numBytesRead);
                    chunks.Add(chunk);
                }
                Marshal.FreeHGlobal(destination);
            }
            while ((status != SLABHIDDefine.HID_UART_READ_TIMED_OUT) && (dataBytesToRead == numBytesRead));
            // Chunks are joined in read order; for example a 700-byte reply arrives as 512 then
            // 188 bytes, and the short 188-byte chunk ends the loop with 700 bytes in total.
            byte[] destinationArray = new byte[totalBytesRead];
            int destinationIndex = 0;
            for (int i = 0; i < chunks.Count; i++)
            {
                Array.Copy(chunks[i], 0, destinationArray, destinationIndex, chunks[i].Length);
                destinationIndex += chunks[i].Length;
            }
            return destinationArray;
        }

        /// <summary>
        /// A null or empty read becomes an empty string.
        /// </summary>
        public string ReadString()
        {
            byte[] buffer = this.Read();
            if ((buffer != null) && (buffer.Length != 0))
            {
                return Encoding.Default.GetString(buffer);
            }
            return "";
        }

        public bool Reset()
        {
            return (SLABHIDMethod.CsHidUart_Reset(this.device) == 0);
        }

        /// <summary>
        /// The length is cast to byte, so it wraps for strings longer than 255 characters; the same
        /// holds for the product and serial setters.
        /// </summary>
        public bool SetManufacturingString(string manufacturingString)
        {
            return (SLABHIDMethod.CsHidUart_SetManufacturingString(this.device, manufacturingString, (byte)manufacturingString.Length) == 0);
        }

        public bool SetProductString(string productString)
        {
            return (SLABHIDMethod.CsHidUart_SetProductString(this.device, productString, (byte)productString.Length) == 0);
        }

        public bool SetSerialString(string serialString)
        {
            return (SLABHIDMethod.CsHidUart_SetSerialString(this.device, serialString, (byte)serialString.Length) == 0);
        }

        public bool SetConfig(UartConfig config)
        {
            return (SLABHIDMethod.CsHidUart_SetUartConfig(this.device, config.baudrate, (byte)config.dataBits, (byte)config.parity, (byte)config.stopBits, (byte)config.flowControl) == 0);
        }

        public bool SetLock(ushort hidlock)
        {
            return (SLABHIDMethod.CsHidUart_SetLock(this.device, hidlock) == 0);
        }

        public bool SetUsbConfig(UsbConfig config)
        {
            return (SLABHIDMethod.CsHidUart_SetUsbConfig(this.device, config.vid, config.pid, config.power, (byte)config.powermode, config.releaseVersion, (byte)config.flushBuffers, (byte)config.mask) == 0);
        }

        public bool StartBreak(byte duration)
        {
            return (SLABHIDMethod.CsHidUart_StartBreak(this.device, duration) == 0);
        }

        public bool StopBreak()
        {
            return (SLABHIDMethod.CsHidUart_StopBreak(this.device) == 0);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ID:" + this.ID + "\r\n");
            // VID and PID print here in decimal, unlike the hex used in ID.
            builder.Append(string.Format("VID:{0}\r\n", this.VID));
            builder.Append(string.Format("PID:{0}\r\n", this.PID));
            builder.Append("SerialNumber:" + this.SerialNumber + "\r\n");
            builder.Append("Manufacturer:" + this.Manufacturer + "\r\n");
            builder.Append("Product:" + this.Product);
            return builder.ToString();
        }

        /// <summary>
        /// Returns the count the native call reports as written and does not look at its status;
        /// DMM501Device's xfer treats 0 as a failed write.
        /// </summary>
        public uint Write(byte[] datas, uint byteToWrite)
        {
            uint numBytesWritten = 0;
            SLABHIDMethod.CsHidUart_Write(this.device, datas, byteToWrite, ref numBytesWritten);
            return numBytesWritten;
        }

        public uint WriteString(string str)
        {
            byte[] bytes = Encoding.Default.GetBytes(str);
            return this.Write(bytes, (uint)bytes.Length);
        }

        /// <summary>
        /// Asked of the native layer on every read, not cached.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                bool isOpen = false;
                SLABHIDMethod.CsHidUart_IsOpened(this.device, ref isOpen);
                return isOpen;
            }
        }
        /// <summary>
        /// Read from and set on the device each time; DMM501Device turns it on before sending its
        /// first command.
        /// </summary>
        public bool UartEnable
        {
            get
            {
                bool enable = false;
                SLABHIDMethod.CsHidUart_GetUartEnable(this.device, ref enable);
                return enable;
            }
            set
            {
                SLABHIDMethod.CsHidUart_SetUartEnable(this.device, value);
            }
        }
    }
}
