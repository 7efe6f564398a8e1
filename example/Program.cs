using System;
using System.Collections.Generic;
using System.Globalization;
using WelsaTia.Api;
using WelsaTia.Enums;
using WelsaTia.Model;

namespace WelsaTia.Example
{
    /// <summary>
    /// The library's one short example: shows the meters of one VID/PID with a DC voltage, DC
    /// current and resistance reading each, then reports meters being plugged in and removed until
    /// Enter is pressed. Arguments: VID and PID in hex, 10C4 EA80 by default.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            ushort vid = (args.Length > 0) ? ushort.Parse(args[0], NumberStyles.HexNumber) : (ushort)0x10C4;
            ushort pid = (args.Length > 1) ? ushort.Parse(args[1], NumberStyles.HexNumber) : (ushort)0xEA80;
            Console.WriteLine($"Meters attached for {vid:X4}-{pid:X4}: {UsbHidApi.GetDeviceCount(vid, pid)}");
            UsbHidApi api = new UsbHidApi(vid, pid);
            api.AddUsbEvent += id =>
            {
                Console.WriteLine("Plugged in: " + id);
                Show(api.GetDevice(id));
            };
            api.RemoveUsbEvent += id => Console.WriteLine("Removed: " + id);
            List<UsbHidDevice> devices = api.GetDevices();
            if (devices.Count == 0)
            {
                Console.WriteLine("No meter is plugged in.");
            }
            foreach (UsbHidDevice device in devices)
            {
                Show(device);
            }
            Console.WriteLine("Waiting for meters to be plugged in or removed; press Enter to stop.");
            Console.ReadLine();
        }

        /// <summary>
        /// Prints a bridge's identity, and the meter's identity and readings with range AUTO.
        /// </summary>
        private static void Show(UsbHidDevice device)
        {
            Console.WriteLine(device.ToString());
            try
            {
                DMM501Device meter = new DMM501Device(device);
                Console.WriteLine("IDN: " + meter.IDN);
                VoltageResult voltage = new VoltageResult(meter.MeasureVoltageDC(VoltageRangeEnums.Auto, "0.001"));
                Console.WriteLine($"DC voltage: {voltage.DisplayValue:0.######} {voltage.DisplayUnit}");
                CurrentResult current = new CurrentResult(meter.MeasureCurrentDC(CurrentRangeEnums.Auto, "0.000001"));
                Console.WriteLine($"DC current: {current.DisplayValue:0.######} {current.DisplayUnit}");
                ResistanceResult resistance = new ResistanceResult(meter.MeasureResistance(ResistanceRangeEnums.Auto, "0.01"));
                Console.WriteLine($"Resistance: {resistance.DisplayValue:0.######} {resistance.DisplayUnit}");
            }
            catch (Exception exception)
            {
                Console.WriteLine("Meter failed: " + exception.Message);
            }
            Console.WriteLine();
        }
    }
}
