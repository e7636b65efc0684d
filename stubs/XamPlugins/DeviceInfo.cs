// Stand-in for Xam.Plugin.DeviceInfo (not served here): the version of the operating system of
// the machine the app runs on.
using System;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static readonly DeviceInfoImplementation current = new DeviceInfoImplementation();

        public static DeviceInfoImplementation Current => current;
    }

    public sealed class DeviceInfoImplementation
    {
        internal DeviceInfoImplementation() { }

        public string Version => Environment.OSVersion.VersionString;
    }
}
