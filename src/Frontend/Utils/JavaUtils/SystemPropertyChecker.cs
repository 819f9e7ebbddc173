/*
 * Looks for signs of an emulator in Android system properties. CheckQEmuProps walks the fixed
 * table and reads each property through GetProp, which runs the getprop command as a child process
 * and takes the first line of its output. A property counts as a hit when its value is non-empty
 * and, if the table gives an expected value, contains that value. Each hit is returned with the
 * value actually read, not the expected one.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Java.IO;
using Runtime = Java.Lang.Runtime;

namespace Frontend.Utils.JavaUtils
{
    /// <summary>
    /// Android system properties whose values give away the QEMU emulator.
    /// </summary>
    public class SystemPropertyChecker
    {
        /// <summary>
        /// Property -> value that marks an emulator; a null value means the property being set at
        /// all marks one.
        /// </summary>
        private static readonly Tuple<string, string>[] QEmuProps =
        {
            Tuple.Create("init.svc.qemud", (string)null),
            Tuple.Create("init.svc.qemu-props", (string)null),
            Tuple.Create("qemu.hw.mainkeys", (string)null),
            Tuple.Create("qemu.sf.fake_camera", (string)null),
            Tuple.Create("qemu.sf.lcd_density", (string)null),
            Tuple.Create("ro.bootloader", "unknown"),
            Tuple.Create("ro.bootmode", "unknown"),
            Tuple.Create("ro.hardware", "goldfish"),
            Tuple.Create("ro.kernel.android.qemud", (string)null),
            Tuple.Create("ro.kernel.qemu.gles", (string)null),
            Tuple.Create("ro.kernel.qemu", "1"),
            Tuple.Create("ro.product.device", "generic"),
            Tuple.Create("ro.product.model", "sdk"),
            Tuple.Create("ro.product.name", "sdk")
        };

        /// <summary>
        /// (property, value) of every emulator property found on this device.
        /// </summary>
        public IList<Tuple<string, string>> CheckQEmuProps(Context context)
        {
            var found = new List<Tuple<string, string>>();
            foreach (var prop in QEmuProps)
            {
                var value = GetProp(prop.Item1);
                // An unset property comes back as an empty line, and a failed command comes back
                // as null. Both count as absent, even for entries whose mere presence would
                // otherwise be a hit.
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                // The test is a substring match. For example, ro.hardware read as "goldfish_arm"
                // matches "goldfish", and "qcom" does not.
                if (prop.Item2 == null || value.Contains(prop.Item2))
                {
                    found.Add(Tuple.Create(prop.Item1, value));
                }
            }
            return found;
        }

        private static string GetProp(string name)
        {
            try
            {
                // The property name goes in as its own array element, so no shell parses it.
                var process = Runtime.GetRuntime().Exec(new[] { "getprop", name });
                var reader = new BufferedReader(new InputStreamReader(process.InputStream));
                return reader.ReadLine();
            }
            catch (Java.Lang.Exception)
            {
                // Any Java exception from starting the process or reading its output becomes null,
                // which CheckQEmuProps treats as an unset property.
                return null;
            }
        }
    }
}
