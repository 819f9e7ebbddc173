// Stand-in of Android.Content.PM: the package manager of a plain phone (the app plus a few stock apps) and the manifest enums.
using System.Collections.Generic;
using System.Linq;

namespace Android.Content.PM
{
    /// <summary>
    /// Imitates the manifest enums, info records and PackageManager of Android.Content.PM,
    /// answering from the host's own package and its list of installed apps.
    /// </summary>
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
    }

    [System.Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Receivers = 2,
        Services = 4,
        Providers = 8,
        Instrumentation = 16,
        Signatures = 64,
        MetaData = 128,
        MatchDefaultOnly = 65536,
    }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class ComponentInfo : PackageItemInfo
    {
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ActivityInfo : ComponentInfo
    {
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public ApplicationInfo() { }

        internal ApplicationInfo(string packageName, string sourceDir)
        {
            PackageName = packageName;
            Name = packageName;
            SourceDir = sourceDir;
            DataDir = Android.Runtime.DeviceHost.DataDir;
        }

        public string SourceDir { get; set; }
        public string DataDir { get; set; }
    }

    public class Signature : Java.Lang.Object
    {
        readonly byte[] signature;

        public Signature(byte[] signature) { this.signature = (byte[])signature.Clone(); }

        public byte[] ToByteArray() => (byte[])signature.Clone();
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public Signature[] Signatures { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        public abstract IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags);
        public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    internal sealed class DevicePackageManager : PackageManager
    {
        /// <summary>
        /// Flags are ignored, and each match is one activity named after its package plus
        /// .MainActivity, with no ApplicationInfo.
        /// </summary>
        public override IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return Android.Runtime.DeviceHost.InstalledApps.Where(a => a.Handles(intent))
                .Select(a => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = a.PackageName, Name = a.PackageName + ".MainActivity" } })
                .ToList();
        }

        /// <summary>
        /// Flags are ignored: the host's package always gets Signatures and ApplicationInfo, which
        /// Android fills only on request, and other apps get only a fixed version.
        /// </summary>
        public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == Android.Runtime.DeviceHost.PackageName)
                return new PackageInfo
                {
                    PackageName = packageName,
                    VersionName = Android.Runtime.DeviceHost.VersionName,
                    VersionCode = Android.Runtime.DeviceHost.VersionCode,
                    ApplicationInfo = new ApplicationInfo(packageName, Android.Runtime.DeviceHost.AppAssembly?.Location),
                    // The stand-in install's signing certificate: no real key signs the app here.
                    Signatures = new[] { new Signature(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("stand-in certificate of " + packageName))) },
                };
            if (Android.Runtime.DeviceHost.InstalledApps.Any(a => a.PackageName == packageName))
                return new PackageInfo { PackageName = packageName, VersionName = "1.0", VersionCode = 1 };
            throw new NameNotFoundException(packageName);
        }
    }
}
