using System;
using Android.App;
using Android.Runtime;

namespace Frontend
{
    /// <summary>
    /// Application base of the app (the code is larger than one dex file on a phone).
    /// </summary>
    public class MultiDexApplication : Application
    {
        protected MultiDexApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
