using System;
using System.Management;

namespace Utilities
{
    public class PlugAndPlayDeviceEventArgs : EventArgs
    {
        public PlugAndPlayDeviceEventArgs(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; private set; }
    }

    /// <summary>
    /// Watches the arrival and removal of the devices of one setup class (e.g. the ports class)
    /// whose device id holds one of the given ids (e.g. "#vid_0403+pid_d49a"), through WMI.
    /// Where the platform has no WMI (Mono), it raises nothing.
    /// </summary>
    public class PlugAndPlayManager
    {
        public event EventHandler<PlugAndPlayDeviceEventArgs> DeviceArrived;
        public event EventHandler<PlugAndPlayDeviceEventArgs> DeviceRemoved;

        private Guid _classGuid;
        private string[] _deviceIds;
        private static PlugAndPlayManager only_ = null;

        public static PlugAndPlayManager Only(Guid classGuid, string[] deviceIds)
        {
            return Only(classGuid, deviceIds, false);
        }

        /// <summary>
        /// The one manager; with refresh, an existing manager takes the given class and ids.
        /// </summary>
        public static PlugAndPlayManager Only(Guid classGuid, string[] deviceIds, bool refresh)
        {
            if (only_ == null)
                only_ = new PlugAndPlayManager(classGuid, deviceIds);
            else if (refresh)
            {
                only_._classGuid = classGuid;
                only_._deviceIds = deviceIds;
            }
            return only_;
        }

        private PlugAndPlayManager(Guid classGuid, string[] deviceIds)
        {
            _classGuid = classGuid;
            _deviceIds = deviceIds;
            Watch("__InstanceCreationEvent", true);
            Watch("__InstanceDeletionEvent", false);
        }

        private void Watch(string eventClass, bool arrival)
        {
            try
            {
                ManagementEventWatcher watcher = new ManagementEventWatcher(new WqlEventQuery(
                    "SELECT * FROM " + eventClass + " WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'"));
                watcher.EventArrived += delegate(object sender, EventArrivedEventArgs e)
                {
                    ManagementBaseObject device = (ManagementBaseObject)e.NewEvent["TargetInstance"];
                    if (!IsWatched(device))
                        return;
                    EventHandler<PlugAndPlayDeviceEventArgs> handler = arrival ? DeviceArrived : DeviceRemoved;
                    if (handler != null)
                        handler(this, new PlugAndPlayDeviceEventArgs(Convert.ToString(device["Name"])));
                };
                watcher.Start();
            }
            catch (Exception)
            {
                // no WMI here: nothing is raised
            }
        }

        private bool IsWatched(ManagementBaseObject device)
        {
            Guid guid;
            if (!Guid.TryParse(Convert.ToString(device["ClassGuid"]), out guid) || guid != _classGuid)
                return false;
            string id = Convert.ToString(device["PNPDeviceID"]).ToLower().Replace('\\', '#');
            foreach (string deviceId in _deviceIds)
            {
                if (id.Contains(deviceId.ToLower()))
                    return true;
            }
            return false;
        }
    }
}
