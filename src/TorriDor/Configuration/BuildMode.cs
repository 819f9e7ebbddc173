/*
 * Distinguishes test from release builds; Test is the zero default value.
 */
using Android.Runtime;
using Android.Util;
using Android.OS;
using Android.Content;

namespace TorriDor.Configuration
{
    public enum BuildMode
    {
        Test,
        Release,

    }

}
