// Stand-in for the Xam.Plugin.DeviceInfo package: the version and build of the assembly that
// asks (the app), and the make, model, platform and OS version of the machine it runs on.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }

    public enum Platform { Unknown, Android }

    public class DeviceInfo
    {
        const string VendorFile = "/sys/class/dmi/id/sys_vendor";

        public string AppVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Assembly.GetCallingAssembly().GetName().Version.ToString(2); }
        }

        public string AppBuild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Assembly.GetCallingAssembly().GetName().Version.Build.ToString(); }
        }

        public string Manufacturer => File.Exists(VendorFile) ? File.ReadAllText(VendorFile).Trim() : "unknown";

        public string Model => Environment.MachineName;

        public Platform Platform => RuntimeInformation.IsOSPlatform(OSPlatform.Create("ANDROID")) ? Platform.Android : Platform.Unknown;

        public string Version => RuntimeInformation.OSDescription;
    }
}
