// Stand-in of Android.Gms.Tasks.Task: the pending result of a Play services call, handed to the API that completes it.
namespace Android.Gms.Tasks
{
    public abstract class Task : Java.Lang.Object
    {
    }
}
