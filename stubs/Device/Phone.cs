// Stand-in phone, driven in-process (tests) or from the console: starts the app as a phone does and works its screen by view id names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Runtime;
using Android.Views;

namespace Device
{
    public sealed class Phone
    {
        static Phone current;

        Phone() { }

        /// <summary>Starts the phone (once per process) with this data folder (null: FENLENEX_DEVICE_DATA, else ./device-data) and taps the app's icon.</summary>
        public static Phone Start(string dataDir = null, Assembly app = null)
        {
            if (current == null)
            {
                DeviceHost.UseDataDir(dataDir);
                DeviceHost.UseApp(app ?? Assembly.Load(new AssemblyName("Fenlenex")));
                DeviceHost.StartMainThread();
                current = new Phone();
            }
            current.Do(DeviceHost.Launch);
            return current;
        }

        public Activity CurrentActivity => DeviceHost.CurrentActivity;
        public IReadOnlyList<Activity> Activities => DeviceHost.Activities;
        public IReadOnlyList<Dialog> Dialogs => DeviceHost.Dialogs;
        public IReadOnlyList<string> Toasts => DeviceHost.Toasts;
        public IReadOnlyList<string> Notes => DeviceHost.Notes;
        public IReadOnlyList<KeyValuePair<int, Notification>> Notifications => DeviceHost.Notifications;
        public string ExternalApp => DeviceHost.ExternalApp;
        public PermissionRequest PendingPermission => DeviceHost.PendingPermissionRequest;

        /// <summary>Runs a step on the phone and waits until the app is idle; a crash the step causes ends the app.</summary>
        void Do(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e) when (!(e is NotOnScreenException))
            {
                // An exception out of the app's own code (a click handler, a lifecycle method) is a crash, as on a phone.
                DeviceHost.ReportCrash(e);
            }
            DeviceHost.WaitIdle();
        }

        public bool WaitIdle(int timeoutMillis = 15000) => DeviceHost.WaitIdle(200, timeoutMillis);

        /// <summary>Waits until the condition holds (checked on the main thread); false on timeout.</summary>
        public bool WaitUntil(Func<Phone, bool> condition, int timeoutMillis = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (true)
            {
                if (DeviceHost.Send(() => condition(this)))
                    return true;
                if (DateTime.UtcNow >= end)
                    return false;
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>Waits until the screen text contains the given text; false on timeout.</summary>
        public bool WaitForText(string text, int timeoutMillis = 15000) => WaitUntil(p => p.ScreenText().Contains(text), timeoutMillis);

        // The window that takes touches: the top dialog, else the activity.
        static View TopRoot()
        {
            if (DeviceHost.PendingPermissionRequest != null)
                throw new NotOnScreenException("the permission prompt is on top (permission grant|deny|never)");
            if (DeviceHost.ExternalApp != null || DeviceHost.InBackground)
                throw new NotOnScreenException("the app is not in front");
            var dialog = DeviceHost.Dialogs.LastOrDefault();
            if (dialog != null)
                return dialog.Window.DecorView;
            var activity = DeviceHost.CurrentActivity;
            if (activity == null)
                throw new NotOnScreenException("no screen of the app is shown");
            return activity.Window.DecorView;
        }

        void OnScreen(string what, Func<View, bool> action)
        {
            Do(() =>
            {
                if (!DeviceHost.Send(() => action(TopRoot()) || DeviceHost.Dialogs.Count == 0 && MenuActionViews(DeviceHost.CurrentActivity).Any(action)))
                    throw new NotOnScreenException("no " + what + " on screen");
            });
        }

        public void Tap(string idName) => OnScreen("view '" + idName + "'", root => ViewDriver.Tap(root, idName));
        public void LongTap(string idName) => OnScreen("view '" + idName + "'", root => ViewDriver.LongTap(root, idName));
        public void Type(string idName, string text) => OnScreen("field '" + idName + "'", root => ViewDriver.Type(root, idName, text));
        public void Done(string idName) => OnScreen("field '" + idName + "'", root => ViewDriver.EditorAction(root, idName));
        public void Pick(string idName, int index) => OnScreen("item " + index + " of '" + idName + "'", root => ViewDriver.Pick(root, idName, index));
        public void Navigate(string idName, string url) => OnScreen("web view '" + idName + "'", root => ViewDriver.Navigate(root, idName, url));

        /// <summary>Presses a button of the top dialog: "positive", "negative" or "neutral".</summary>
        public void Button(string which)
        {
            int id = which == "positive" ? Android.Resource.Id.Button1 : which == "negative" ? Android.Resource.Id.Button2 : which == "neutral" ? Android.Resource.Id.Button3
                : throw new ArgumentException("button positive|negative|neutral");
            Do(() => DeviceHost.Send(() =>
            {
                var dialog = DeviceHost.Dialogs.LastOrDefault() ?? throw new NotOnScreenException("no dialog on screen");
                var button = dialog.FindViewById(id);
                if (button == null || button.Visibility != ViewStates.Visible)
                    throw new NotOnScreenException("the dialog has no " + which + " button");
                button.PerformClick();
            }));
        }

        /// <summary>Chooses an item of the activity's options menu by its id name ("home" = the Up arrow of the action bar).</summary>
        public void Menu(string idName)
        {
            Do(() => DeviceHost.Send(() =>
            {
                var activity = DeviceHost.CurrentActivity ?? throw new NotOnScreenException("no screen of the app is shown");
                IMenuItem item;
                if (idName == "home" || idName == "up")
                    item = new MenuBuilder(activity).Add(0, Android.Resource.Id.Home, 0, "Up");
                else
                {
                    var menu = activity.OptionsMenu ?? throw new NotOnScreenException("the screen has no options menu");
                    int id = activity.Resources.GetIdentifier(idName, "id", activity.PackageName);
                    item = id == 0 ? null : menu.FindItem(id);
                    if (item == null)
                        throw new NotOnScreenException("no menu item '" + idName + "'");
                }
                activity.OnOptionsItemSelected(item);
            }));
        }

        public void Back() => Do(DeviceHost.Back);
        public void Background() => Do(DeviceHost.Background);
        public void Foreground() => Do(DeviceHost.Foreground);
        public void Boot() => Do(DeviceHost.Boot);

        /// <summary>Lets time pass on the phone (timers, delayed posts), then waits for the app to settle.</summary>
        public void Wait(int millis) => Do(() => System.Threading.Thread.Sleep(millis));

        /// <summary>A push message with these data keys arrives.</summary>
        public void Push(IDictionary<string, string> data)
        {
            var bundle = new Android.OS.Bundle();
            foreach (var kv in data)
                bundle.PutString(kv.Key, kv.Value);
            Do(() => DeviceHost.Push(bundle));
        }

        /// <summary>The phone enters ("enter"), leaves ("exit") or stays in ("dwell") the app's geofence with this id.</summary>
        public void Geofence(string transition, string zoneId)
        {
            int t = transition == "enter" ? 1 : transition == "exit" ? 2 : transition == "dwell" ? 4 : throw new ArgumentException("geofence enter|exit|dwell <zone id>");
            Do(() =>
            {
                if (!DeviceHost.Send(() => Android.Gms.Location.LocationServices.FireGeofence(zoneId, t)))
                    throw new NotOnScreenException("the app has no geofence '" + zoneId + "'");
            });
        }

        /// <summary>Answers the permission prompt ("grant", "deny", "never"), or sets the permission as in the phone's settings when none is shown.</summary>
        public void Permission(string answer, string permission = null) => Do(() => DeviceHost.AnswerPermission(answer, permission));

        /// <summary>Taps the posted notification with this id.</summary>
        public void OpenNotification(int id) => Do(() => DeviceHost.OpenNotification(id));

        public void Online(bool on) => Do(() => DeviceHost.Online = on);

        /// <summary>The screen as text: the activity, its views, the dialogs over it, toasts, prompts and notifications.</summary>
        public string Screen() => DeviceHost.Send(ScreenText);

        string ScreenText()
        {
            var sb = new StringBuilder();
            var activity = DeviceHost.CurrentActivity;
            if (DeviceHost.ExternalApp != null)
                sb.AppendLine("[outside app in front: " + DeviceHost.ExternalApp + " — back returns to the app]");
            else if (DeviceHost.InBackground)
                sb.AppendLine("[the app is in the background — foreground brings it back]");
            if (activity == null)
                sb.AppendLine("[home screen: the app shows nothing]");
            else if (DeviceHost.ExternalApp == null && !DeviceHost.InBackground)
            {
                sb.AppendLine("activity " + activity.GetType().Name + " \"" + activity.Title + "\"");
                Describe(sb, activity.Window.DecorView);
                if (activity.OptionsMenu != null && activity.OptionsMenu.Size() > 0)
                {
                    var items = Enumerable.Range(0, activity.OptionsMenu.Size()).Select(i => activity.OptionsMenu.GetItem(i)).Where(i => i.IsVisible)
                        .Select(i => Name(activity, i.ItemId) + " \"" + i + "\"");
                    sb.AppendLine("  menu: " + string.Join(", ", items));
                    foreach (var view in MenuActionViews(activity))
                        Describe(sb, view);
                }
            }
            foreach (var dialog in DeviceHost.ExternalApp == null && !DeviceHost.InBackground ? DeviceHost.Dialogs : new List<Dialog>())
            {
                sb.AppendLine("dialog " + dialog.GetType().Name + (dialog.Title != null ? " \"" + dialog.Title + "\"" : ""));
                Describe(sb, dialog.Window.DecorView);
            }
            foreach (var toast in DeviceHost.LiveToasts)
                sb.AppendLine("toast \"" + toast + "\"");
            var request = DeviceHost.PendingPermissionRequest;
            if (request != null)
                sb.AppendLine("permission prompt: allow " + string.Join(", ", request.Asked) + "? (permission grant|deny|never)");
            foreach (var n in DeviceHost.Notifications)
                sb.AppendLine("notification " + n.Key + ": " + n.Value);
            return sb.ToString();
        }

        // The views a menu item shows in the action bar in place of its title (the points, a search field).
        static IEnumerable<View> MenuActionViews(Activity activity)
        {
            var menu = activity?.OptionsMenu;
            return menu == null ? Enumerable.Empty<View>()
                : Enumerable.Range(0, menu.Size()).Select(i => menu.GetItem(i)).Where(i => i.IsVisible && i.ActionView != null).Select(i => i.ActionView).ToList();
        }

        static void Describe(StringBuilder sb, View root)
        {
            foreach (var line in ViewDriver.Describe(root))
                sb.AppendLine("  " + line);
        }

        static string Name(Activity activity, int id)
        {
            try { return activity.Resources.GetResourceEntryName(id); }
            catch (Exception) { return id.ToString(); }
        }

        /// <summary>Runs one console command (see Program) and returns what it prints.</summary>
        public string Execute(string line)
        {
            var words = Split(line);
            if (words.Count == 0)
                return "";
            string Arg(int i) => i < words.Count ? words[i] : throw new ArgumentException("missing argument: " + line);
            switch (words[0])
            {
                case "screen": break;
                case "tap": Tap(Arg(1)); break;
                case "longtap": LongTap(Arg(1)); break;
                case "type": Type(Arg(1), string.Join(" ", words.Skip(2))); break;
                case "done": Done(Arg(1)); break;
                case "pick": Pick(Arg(1), int.Parse(Arg(2))); break;
                case "navigate": Navigate(Arg(1), Arg(2)); break;
                case "button": Button(Arg(1)); break;
                case "menu": Menu(Arg(1)); break;
                case "up": Menu("home"); break;
                case "back": Back(); break;
                case "wait": Wait(int.Parse(Arg(1))); break;
                case "waitfor": if (!WaitForText(string.Join(" ", words.Skip(1)), 30000)) throw new InvalidOperationException("the screen does not show '" + string.Join(" ", words.Skip(1)) + "'"); break;
                case "background": Background(); break;
                case "foreground": Foreground(); break;
                case "boot": Boot(); break;
                case "push": Push(ParseExtras(line.Substring(line.IndexOf("push", StringComparison.Ordinal) + 4))); break;
                case "geofence": Geofence(Arg(1), Arg(2)); break;
                case "permission": Permission(Arg(1), words.Count > 2 ? words[2] : null); break;
                case "notification": OpenNotification(int.Parse(Arg(1))); break;
                case "online": Online(Arg(1) != "off"); break;
                case "wallet": Android.Gms.Wallet.WalletClass.ApprovedPaymentToken = Arg(1) == "decline" ? null : Arg(1); break;
                default: throw new ArgumentException("unknown command '" + words[0] + "' (help lists them)");
            }
            return Screen();
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) words.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                    continue;
                }
                sb.Append(c);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }

        // A push message's keys: a JSON object ({"message": "Hi", "type": "x"}) or key=value words.
        static Dictionary<string, string> ParseExtras(string text)
        {
            text = text.Trim();
            var data = new Dictionary<string, string>();
            if (text.StartsWith("{"))
            {
                using (var doc = System.Text.Json.JsonDocument.Parse(text))
                    foreach (var p in doc.RootElement.EnumerateObject())
                        if (p.Value.ValueKind != System.Text.Json.JsonValueKind.Null)
                            data[p.Name] = p.Value.ValueKind == System.Text.Json.JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                return data;
            }
            foreach (var word in Split(text))
            {
                var i = word.IndexOf('=');
                if (i <= 0)
                    throw new ArgumentException("push {json} or push key=value ...");
                data[word.Substring(0, i)] = word.Substring(i + 1);
            }
            return data;
        }
    }

    /// <summary>The command names something the screen does not show (no such view, no dialog, no prompt).</summary>
    public sealed class NotOnScreenException : InvalidOperationException
    {
        public NotOnScreenException(string message) : base(message) { }
    }
}
