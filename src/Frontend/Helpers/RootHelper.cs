/*
 * Reports whether the device looks rooted by running four checks in order and stopping at the
 * first that succeeds. The checks are: "test-keys" in the build tags, a superuser package file
 * under /system/app, an su binary at any of several fixed paths, and output from running which su.
 * A Java exception from the checks is logged, and the answer becomes false.
 */
using System;
using System.Linq;
using Android.OS;
using BackendLibrary.LogFolder;
using Java.IO;
using Runtime = Java.Lang.Runtime;

namespace Frontend.Helpers
{
	 
    public static class RootHelper
    {
        public static bool IsDeviceRooted()
        {
            try
            {
                return  CheckRootMethod1() || CheckRootMethod2() || CheckRootMethod3() || CheckRootMethod4();
            }
            catch (Java.Lang.Exception e)
            {
                LpLogger.LOG_W("IsDeviceRooted method exception", e);
            }
            return false;
        }

        private static bool CheckRootMethod1()
        {
            var buildTags = Build.Tags;
            return buildTags != null && buildTags.Contains("test-keys");
        }

        private static bool CheckRootMethod2()
        {
            var file = new File("/system/app/Superuser.apk");
            return file.Exists();
        }

        private static bool CheckRootMethod3()
        {
            var paths = new [] {
                "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su", "/data/local/bin/su",
                "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su"
            };
            return paths.Any(path => new File(path).Exists());
        }

        private static bool CheckRootMethod4()
        {
            try
            {
                // Any line of output counts as finding su. An exec failure returns false here
                // instead of reaching the outer handler.
                var input = new BufferedReader(new InputStreamReader(Runtime.GetRuntime().Exec(new [] { "/system/xbin/which", "su" }).InputStream));
                return input.ReadLine() != null;
            }
            catch (Java.Lang.Exception)
            {
                return false;
            }
        }
    }
}
