// STAND-IN for the WMI event watcher of the NuGet package System.Management, which throws
// PlatformNotSupportedException off Windows. It is not WMI: it holds only the members that
// UsbHidApi uses, and its "USB bus" is the devices file that the native stand-in reads
// (stubs/HidUsb_CP2110.c): $CP2110_STUB_DEVICES, else cp2110-devices.txt in the working folder,
// one meter a line as "VID PID SERIAL ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Carries nothing: UsbHidApi's handlers re-enumerate instead of reading the event.
    /// </summary>
    public class EventArrivedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The event class to watch for and the polling interval; Condition is kept, not parsed.
    /// </summary>
    public class WqlEventQuery
    {
        public string EventClassName { get; set; }
        public TimeSpan WithinInterval { get; set; }
        public string Condition { get; set; }
    }

    /// <summary>
    /// Polls the devices file every Query.WithinInterval on a background thread, and raises
    /// EventArrived once a poll when the file gained a meter since the last poll
    /// (__InstanceCreationEvent) or lost one (__InstanceDeletionEvent).
    /// </summary>
    public class ManagementEventWatcher
    {
        public WqlEventQuery Query { get; set; }
        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            bool creation = this.Query.EventClassName == "__InstanceCreationEvent";
            HashSet<string> known = ReadMeters();
            Thread poller = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(this.Query.WithinInterval);
                    HashSet<string> now = ReadMeters();
                    bool changed = creation ? now.Except(known).Any() : known.Except(now).Any();
                    known = now;
                    if (changed)
                    {
                        this.EventArrived?.Invoke(this, new EventArrivedEventArgs());
                    }
                }
            });
            poller.IsBackground = true;
            poller.Start();
        }

        /// <summary>
        /// The meters in the devices file, each as "VID PID SERIAL"; a missing or unreadable file
        /// holds none.
        /// </summary>
        private static HashSet<string> ReadMeters()
        {
            string path = Environment.GetEnvironmentVariable("CP2110_STUB_DEVICES");
            HashSet<string> meters = new HashSet<string>();
            try
            {
                foreach (string line in File.ReadAllLines(string.IsNullOrEmpty(path) ? "cp2110-devices.txt" : path))
                {
                    string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length >= 3 && !fields[0].StartsWith("#"))
                    {
                        meters.Add(string.Join(" ", fields, 0, 3));
                    }
                }
            }
            catch (IOException)
            {
            }
            return meters;
        }
    }
}
