namespace WelsaTia.Lib
{
    /// <summary>
    /// UART parameters structure
    /// Struct
    /// </summary>
    public struct UartConfig
    {
        //UART config
        public uint baudrate;
        /// <summary>
        /// Typed counterparts of the integer codes in SLABHIDDefine, declared elsewhere.
        /// </summary>
        public UartDataBits dataBits;
        public UartParity parity;
        public UartStopBits stopBits;
        public UartFlowControl flowControl;

        /// <summary>
        /// Sets only the baud rate; the other fields get the common 8-N-1 setup with no flow
        /// control and one (short) stop bit.
        /// </summary>
        public UartConfig(uint rate)
        {
            this.baudrate = rate;
            this.dataBits = UartDataBits.EightDataBits;
            this.parity = UartParity.NoParity;
            this.stopBits = UartStopBits.ShortStopBit;
            this.flowControl = UartFlowControl.NoFlowControl;
        }
    }
}
