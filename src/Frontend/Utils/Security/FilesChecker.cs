using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Frontend.Utils.Security
{
    /// <summary>
    /// Files that exist only on emulators, grouped by emulator.
    /// </summary>
    public class FilesChecker
    {
        public readonly string[] AndyFiles =
        {
            "fstab.andy",
            "ueventd.andy.rc"
        };

        public readonly string[] NoxFiles =
        {
            "fstab.nox",
            "init.nox.rc",
            "ueventd.nox.rc"
        };

        public readonly string[] GenyFiles =
        {
            "/dev/socket/genyd",
            "/dev/socket/baseband_genyd"
        };

        public readonly string[] Pipes =
        {
            "/dev/socket/qemud",
            "/dev/qemu_pipe"
        };

        public readonly string[] X86Files =
        {
            "ueventd.android_x86.rc",
            "x86.prop",
            "ueventd.ttVM_x86.rc",
            "init.ttVM_x86.rc",
            "fstab.ttVM_x86",
            "fstab.vbox86",
            "init.vbox86.rc",
            "ueventd.vbox86.rc"
        };

        /// <summary>
        /// (group, file) for every file of the group that exists; relative names are looked up
        /// from the root of the file system.
        /// </summary>
        public static IEnumerable<Tuple<string, string>> CheckFiles(string group, string[] files)
        {
            return files
                .Where(file => File.Exists(Path.Combine("/", file)))
                .Select(file => Tuple.Create(group, file))
                .ToList();
        }
    }
}
