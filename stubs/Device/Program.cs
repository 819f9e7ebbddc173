// Stand-in device: starts the app as a phone does when its icon is tapped. The platform behaviour lives in stubs/Android.
namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("device: the app does not start yet (see README, files left out)");
            return 0;
        }
    }
}
