/*
 * Reports which of a fixed list of package names are installed. It tests each name with
 * context.IsPackageInstalled and keeps the hits in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Frontend.Utils.Security
{
    /// <summary>
    /// Packages that come with emulators.
    /// </summary>
    public class EmulatorPackageChecker
    {
        private static readonly string[] EmulatorPackages =
        {
            "com.google.android.launcher.layouts.genymotion",
            "com.bluestacks",
            "com.bluestacks.appmart",
            "com.bignox.app",
            "com.vphone.launcher",
            "com.microvirt.tools",
            "com.microvirt.download",
            "com.mumu.store",
            "com.kaopu001.tiantianserver",
            "com.android.emulator.smoketests"
        };

        /// <summary>
        /// The emulator packages installed on this device.
        /// </summary>
        public IList<string> GetEmulatorPackages(Context context)
        {
            // A null context gives an empty list rather than an exception, so callers can always
            // iterate the result.
            if (context == null)
            {
                return new List<string>();
            }
            return EmulatorPackages.Where(context.IsPackageInstalled).ToList();
        }
    }
}
