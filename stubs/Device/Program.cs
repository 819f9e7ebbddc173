// Stand-in device: starts the app as a phone does when its icon is tapped, then takes typed commands on stdin. The platform behaviour lives in stubs/Android.
using System;

namespace Device
{
    public static class Program
    {
        const string Help = @"commands:
  screen                      print the screen
  tap <id>                    tap a view (id name as in the screen; name[2] = third match)
  longtap <id>                long-press a view
  type <id> <text>            type text into a field
  done <id>                   the keyboard's Done key on a field
  pick <id> <index>           pick item <index> (0-based) of a list, recycler or spinner
  navigate <id> <url>         follow a link in a web view
  button positive|negative|neutral   press a button of the dialog on top
  menu <id>                   choose an item of the options menu
  up                          the Up arrow of the action bar
  back                        the Back key
  wait <ms>                   let time pass
  waitfor <text>              wait until the screen shows the text
  background | foreground     Home key / bring the app back
  boot                        the phone finished booting
  push {json} | push k=v ...  a push message arrives
  geofence enter|exit <zone>  the phone enters/leaves a geofence of the app
  permission grant|deny|never [name]   answer the permission prompt (or set it in the settings)
  notification <id>           tap a notification
  online on|off               switch the network (off: the app's HTTP requests fail)
  wallet <token>|decline      the Google Pay sheet pays with this token (a test's own approval) or is closed
  quit";

        public static int Main(string[] args)
        {
            Android.Runtime.DeviceHost.Noted += note => Console.WriteLine("device: " + note);
            var phone = Phone.Start();
            Console.WriteLine(phone.Screen());
            Console.WriteLine("(help lists the commands)");
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    // The app is closed once the answers it was waiting for are taken in (and saved).
                    Android.Runtime.DeviceHost.WaitNetworkQuiet();
                    Environment.Exit(0);
                    return 0;
                }
                if (line.Trim() == "help")
                {
                    Console.WriteLine(Help);
                    continue;
                }
                try
                {
                    Console.WriteLine(phone.Execute(line));
                }
                catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is FormatException)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
        }
    }
}
