// Stand-in only (no Android counterpart): the text dump of a view tree and the taps and typing of a person, for the device console and the tests.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content.Res;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Reads and drives a view tree the way a person does: one line per visible view, views found by id name
    /// ("name", or "name[2]" for the third visible one), taps, typing, list picks. Calls from another thread run on the main looper.
    /// </summary>
    public static class ViewDriver
    {
        static T OnMain<T>(Func<T> work)
        {
            // Without a running main looper (views used outside the device) the caller's thread is the UI thread.
            if (Android.Runtime.DeviceHost.IsMainThread || Android.OS.Looper.MainLooper == null)
                return work();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Android.Runtime.DeviceHost.Post(() =>
                {
                    try { result = work(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromSeconds(60)))
                    throw new TimeoutException("the main looper did not run the request");
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        // ---- the dump ----

        public static List<string> Describe(View root)
        {
            return OnMain(() =>
            {
                var lines = new List<string>();
                if (root != null)
                    Describe(root, lines, 0);
                return lines;
            });
        }

        static void Describe(View v, List<string> lines, int depth)
        {
            if (v.Visibility != ViewStates.Visible)
                return;
            var name = IdName(v);
            var state = v.DescribeState();
            bool show = name != null || !string.IsNullOrEmpty(state) || v.HasClickListener;
            if (show)
            {
                var line = new string(' ', depth * 2) + TypeName(v) + (name == null ? "" : "#" + name);
                if (!string.IsNullOrEmpty(state))
                    line += " " + state;
                if (!v.Enabled)
                    line += " disabled";
                if (v.HasClickListener && !(v is Button))
                    line += " clickable";
                if (v.IsFocused)
                    line += " focused";
                lines.Add(line);
            }
            int inner = show ? depth + 1 : depth;
            v.DescribeItems(lines, inner);
            var group = v as ViewGroup;
            if (group != null)
                for (int i = 0; i < group.ChildCount; i++)
                    Describe(group.GetChildAt(i), lines, inner);
        }

        static string TypeName(View v)
        {
            var n = v.GetType().Name;
            int tick = n.IndexOf('`');
            return tick < 0 ? n : n.Substring(0, tick);
        }

        static string IdName(View v)
        {
            return v.Id == View.NoId || v.Id == 0 ? null : ResourceTable.Current.NameOrNull(v.Id);
        }

        internal static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        /// <summary>The texts shown in a subtree, in order.</summary>
        internal static void Texts(View v, List<string> into)
        {
            if (v == null || v.Visibility != ViewStates.Visible)
                return;
            var t = v as TextView;
            if (t != null && t.Text.Length > 0)
                into.Add(t.ShownText);
            var group = v as ViewGroup;
            if (group != null)
                for (int i = 0; i < group.ChildCount; i++)
                    Texts(group.GetChildAt(i), into);
        }

        // ---- finding ----

        /// <summary>The visible view with this id name ("name" = first, "name[n]" = n-th from 0), or null.</summary>
        public static View Find(View root, string idName)
        {
            return OnMain(() => FindView(root, idName));
        }

        static View FindView(View root, string idName)
        {
            if (root == null || string.IsNullOrEmpty(idName))
                return null;
            int index = 0;
            var name = idName.Trim();
            int open = name.IndexOf('[');
            if (open > 0 && name.EndsWith("]"))
            {
                if (!int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
                    return null;
                name = name.Substring(0, open);
            }
            var found = new List<View>();
            Collect(root, name, found, index + 1);
            return found.Count > index ? found[index] : null;
        }

        static void Collect(View v, string name, List<View> found, int enough)
        {
            if (found.Count >= enough || v.Visibility != ViewStates.Visible)
                return;
            if (IdName(v) == name)
                found.Add(v);
            var group = v as ViewGroup;
            if (group != null)
                for (int i = 0; i < group.ChildCount && found.Count < enough; i++)
                    Collect(group.GetChildAt(i), name, found, enough);
        }

        /// <summary>The view itself when clickable, else the first clickable view inside it.</summary>
        internal static View FirstClickable(View v)
        {
            if (v == null || v.Visibility != ViewStates.Visible)
                return null;
            if (v.Clickable || v.HasClickListener)
                return v;
            var group = v as ViewGroup;
            if (group != null)
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var c = FirstClickable(group.GetChildAt(i));
                    if (c != null)
                        return c;
                }
            return null;
        }

        // ---- driving ----

        /// <summary>A tap: touch handlers, then the nearest clickable view from the one tapped upwards
        /// (a focusable-in-touch-mode view not yet focused only takes the focus).</summary>
        internal static bool TapView(View target)
        {
            if (target == null || !target.IsShown)
                return false;
            for (View v = target; v != null; v = v.Parent as View)
            {
                if (v.DispatchTouch())
                    return true;
                var text = v as TextView;
                if (v.Clickable || v.LongClickable || (text != null && text.HasLinks))
                {
                    if (!v.Enabled)
                        return true;
                    if (v.Focusable && v.FocusableInTouchMode && !v.IsFocused && v.RequestFocus())
                        return true;
                    v.PerformClick();
                    return true;
                }
            }
            return false;
        }

        public static bool Tap(View root, string idName)
        {
            return OnMain(() => TapView(FindView(root, idName)));
        }

        public static bool LongTap(View root, string idName)
        {
            return OnMain(() =>
            {
                for (View v = FindView(root, idName); v != null; v = v.Parent as View)
                {
                    if (v.LongClickable)
                    {
                        if (v.Enabled)
                            v.PerformLongClick();
                        return true;
                    }
                }
                return false;
            });
        }

        /// <summary>Types into a field: it takes the focus, then its text is replaced (a key listener filters it).</summary>
        public static bool Type(View root, string idName, string text)
        {
            return OnMain(() =>
            {
                var v = FindView(root, idName);
                if (v == null || !v.Enabled)
                    return false;
                v.RequestFocus();
                return v.TypeText(text);
            });
        }

        /// <summary>The keyboard's action key (Done) in a field.</summary>
        public static bool EditorAction(View root, string idName)
        {
            return OnMain(() =>
            {
                var v = FindView(root, idName) as TextView;
                if (v == null || !v.Enabled)
                    return false;
                v.RequestFocus();
                v.PressActionKey();
                return true;
            });
        }

        /// <summary>Picks item n of a list, spinner or web page (or taps the n-th child of a plain group).</summary>
        public static bool Pick(View root, string idName, int position)
        {
            return OnMain(() =>
            {
                var v = FindView(root, idName);
                return v != null && v.Enabled && v.PickItem(position);
            });
        }

        /// <summary>Goes to a URL in a web view as a link on its page would (the WebViewClient may take it over).</summary>
        public static bool Navigate(View root, string idName, string url)
        {
            return OnMain(() =>
            {
                var v = FindView(root, idName) as Android.Webkit.WebView;
                if (v == null)
                    return false;
                v.Navigate(url);
                return true;
            });
        }

        /// <summary>A key press for the focused view of the tree (its key listener); true when consumed.</summary>
        public static bool Key(View root, Keycode key)
        {
            return OnMain(() =>
            {
                var focused = root == null ? null : root.FindFocus();
                return focused != null && focused.DispatchKey(key);
            });
        }
    }
}
