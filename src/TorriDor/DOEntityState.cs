/*
 * Marks an entity as active or deleted; Active is the zero default.
 */
using Android.Runtime;
using Android.Util;
using Android.OS;
using Android.Content;

namespace TorriDor
{
    public enum DOEntityState
    {
        Active,
        Deleted
    }  

}
