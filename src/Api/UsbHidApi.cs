/*
 * Tracks the HID devices that match one VID and PID pair, in a dictionary keyed by a string built
 * from those ids and the device's serial. The constructor fills the map from the native
 * enumeration and starts two WMI watchers. Each USB arrival or removal on the machine triggers a
 * full rescan. A rescan adds keys it has not seen, or closes and drops keys that vanished, and
 * raises AddUsbEvent or RemoveUsbEvent with the key. Rescans and the getters lock the same
 * dictionary, and the events fire while that lock is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using WelsaTia.Lib;
using WelsaTia.Model;

namespace WelsaTia.Api
{
    public class UsbHidApi
    {
        #region PRIVATE FIELDS
        private ushort Vid;
        private ushort Pid;
        /// <summary>
        /// Keys have the form "VVVV-PPPP-" followed by the device's serial string, with the
        /// VID and PID as four-digit uppercase hex. Events and GetDevice use these same keys. The
        /// watcher handlers, which run on WMI threads, and the readers below lock it.
        /// </summary>
        private Dictionary<string, UsbHidDevice> DeviceMap = new Dictionary<string, UsbHidDevice>();
        #endregion

        #region PUBLIC DELEGATE

        public delegate void DeviceChangeDlg(string id);

        #endregion

        #region PUBLIC EVENT

        /// <summary>
        /// Raised on the watcher's thread with DeviceMap still locked. A handler that waits on
        /// another thread calling GetDevice, GetDevices or GetIds waits for a rescan that is itself
        /// waiting for the handler.
        /// </summary>
        public event DeviceChangeDlg AddUsbEvent;
        public event DeviceChangeDlg RemoveUsbEvent;

        #endregion

        #region Init
        public UsbHidApi(ushort vid,ushort pid)
        {
            Vid = vid;
            Pid = pid;

            //检测已经连接的设备
            DeviceMap.Clear();
            UInt32 deviceCount = 0;
            SLABHIDMethod.CsHidUart_GetNumDevices(out deviceCount, Vid, Pid);
            for(UInt32 i=0;i< deviceCount;i++)
            {
                var hidDevice = new UsbHidDevice(i,Vid,Pid);
                // Keys here come from UsbHidDevice.ID, while rescans build keys from the serial
                // string, so AddDevice skips this device only when the two strings are equal.
                // Dictionary.Add throws on a repeated ID, and nothing in the constructor catches
                // it.
                DeviceMap.Add(hidDevice.ID, hidDevice);
            }

            //监听插拔
            ManagementEventWatcher insertWatcher = new ManagementEventWatcher();
            WqlEventQuery insertQuery = new WqlEventQuery();
            insertQuery.EventClassName = "__InstanceCreationEvent";
            // WITHIN makes WMI poll every 2 seconds, so a plug or unplug is seen up to about 2
            // seconds late.
            insertQuery.WithinInterval = new TimeSpan(0, 0, 2);
            // Matches any USB device, not only this VID and PID, so many events lead to a rescan
            // that changes nothing.
            insertQuery.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice'";
            insertWatcher.Query = insertQuery;
            insertWatcher.EventArrived += new EventArrivedEventHandler(USBDevice_Connected);
            insertWatcher.Start();

            ManagementEventWatcher removeWatcher = new ManagementEventWatcher();
            WqlEventQuery removeQuery = new WqlEventQuery();
            removeQuery.EventClassName = "__InstanceDeletionEvent";
            removeQuery.WithinInterval = new TimeSpan(0, 0, 2);
            removeQuery.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice'";
            removeWatcher.Query = removeQuery;
            removeWatcher.EventArrived += new EventArrivedEventHandler(USBDevice_Disconnected);
            removeWatcher.Start();
        }
        #endregion

        #region PUBLIC API
        /// <summary>
        /// Static and needs no instance; a nonzero status from the native call is reported as 0
        /// devices.
        /// </summary>
        public static int GetDeviceCount(ushort vid, ushort pid)
        {
            UInt32 deviceCount = 0;
            if (SLABHIDMethod.CsHidUart_GetNumDevices(out deviceCount, vid, pid) == 0)
            {
                return (int)deviceCount;
            }
            return 0;
        }
        #endregion

        #region PRIVATE API
        public void USBDevice_Connected(object sender, EventArrivedEventArgs e)
        {
            // Insert and remove events can arrive on different threads, so the lock keeps rescans
            // from overlapping each other or the getters.
            lock (this.DeviceMap)
            {
                AddDevice();
            }
        }
        public void USBDevice_Disconnected(object sender, EventArrivedEventArgs e)
        {
            lock (this.DeviceMap)
            {
                RemoveDevice();
            }
        }

        /// <summary>
        /// Index i is the device's current position in the native enumeration. For example, VID
        /// 0x1234, PID 0x00AB and serial "S1" give the key "1234-00AB-S1".
        /// </summary>
        private void AddDevice()
        {
            //循环添加USB设备
            UInt32 deviceCount = 0;
            SLABHIDMethod.CsHidUart_GetNumDevices(out deviceCount, Vid, Pid);
            for (UInt32 i = 0; i < deviceCount; i++)
            {
                StringBuilder serial = new StringBuilder(256);
                // A device whose serial cannot be read is skipped until a later rescan reads it.
                if (SLABHIDMethod.CsHidUart_GetString(i, Vid, Pid, serial, SLABHIDDefine.HID_UART_GET_SERIAL_STR) == 0)
                {
                    string str = serial.ToString();
                    string key = string.Format("{0:X4}-{1:X4}-",Vid,Pid);
                    key += str;
                    if (!DeviceMap.ContainsKey(key))
                    {
                        // The empty catch drops a device whose UsbHidDevice constructor throws; no
                        // event is raised, and a later arrival retries it. It also hides
                        // exceptions from AddUsbEvent handlers, but by then the device is already
                        // in the map.
                        try
                        {
                            var hidDevice = new UsbHidDevice(i, Vid, Pid);
                            DeviceMap.Add(key, hidDevice);
                            AddUsbEvent?.Invoke(key);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void RemoveDevice()
        {
            UInt32 deviceCount = 0;
            List<string> list = new List<string>();
            SLABHIDMethod.CsHidUart_GetNumDevices(out deviceCount, Vid, Pid);
            //遍历所有设备，获取连接中的设备
            for (UInt32 i = 0; i < deviceCount; i++)
            {
                StringBuilder serial = new StringBuilder(256);
                SLABHIDMethod.CsHidUart_GetString(i, Vid, Pid, serial, SLABHIDDefine.HID_UART_GET_SERIAL_STR);
                string str = serial.ToString();
                string key = string.Format("{0:X4}-{1:X4}-", Vid, Pid);
                key += str;
                list.Add(key);
            }
            //移除已断开的设备
            List<string> removeIdList = new List<string>();
            // Keys are collected first because removing from a Dictionary while enumerating its
            // Keys throws InvalidOperationException.
            foreach(var id in this.DeviceMap.Keys)
            {
                if(!list.Contains(id))
                {
                    removeIdList.Add(id);
                }
            }
            foreach(var removeId in removeIdList)
            {
                // Close runs before removal and the event, so handlers get an id that GetDevice no
                // longer resolves.
                this.DeviceMap[removeId].Close();
                this.DeviceMap.Remove(removeId);
                RemoveUsbEvent?.Invoke(removeId);
            }
        }
        #endregion

        #region PUBLIC API
        /// <summary>
        /// Get Device
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UsbHidDevice GetDevice(string id)
        {
            // An unknown id, including one dropped by RemoveDevice, gives null rather than an
            // exception.
            lock (this.DeviceMap)
            {
                if(DeviceMap.ContainsKey(id))
                {
                    return DeviceMap[id];
                }
                return null;
            }
        }

        /// <summary>
        /// Get Device List
        /// </summary>
        /// <returns></returns>
        public List<UsbHidDevice> GetDevices()
        {
            // The list is copied under the lock, so callers can iterate it while rescans change
            // the map; the device objects are shared references, not copies.
            List<UsbHidDevice> hidDeviceList = new List<UsbHidDevice>();
            lock (this.DeviceMap)
            {
                hidDeviceList.AddRange(this.DeviceMap.Values);
            }
            return hidDeviceList;
        }

        /// <summary>
        /// Get Device Ids
        /// </summary>
        /// <returns></returns>
        public List<string> GetIds()
        {
            List<string> idList = new List<string>();
            lock (this.DeviceMap)
            {
                idList.AddRange(DeviceMap.Keys);
            }
            return idList;
        }
        #endregion
    }
}
