// Stand-in of Android.OS.Looper, Handler and SystemClock: one message queue per looper thread; the main looper runs the app's UI work.
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public static class SystemClock
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Counts from the first use of this class in the process, not from device boot as
        /// Android's UptimeMillis does.
        /// </summary>
        public static long UptimeMillis() => clock.ElapsedMilliseconds;
    }

    internal sealed class MessageQueue
    {
        sealed class Entry
        {
            public long When;
            public long Seq;
            public System.Action Action;
            public object Token;
        }

        readonly object gate = new object();
        readonly List<Entry> entries = new List<Entry>();
        long seq;
        bool quitting;
        volatile bool executing;

        public void Enqueue(System.Action action, long when, object token = null)
        {
            lock (gate)
            {
                if (quitting)
                    return;
                var e = new Entry { When = when, Seq = seq++, Action = action, Token = token };
                int i = entries.Count;
                while (i > 0 && entries[i - 1].When > when)
                    i--;
                entries.Insert(i, e);
                Monitor.PulseAll(gate);
            }
        }

        public void Remove(object token)
        {
            lock (gate)
                entries.RemoveAll(e => token == null || Equals(e.Token, token));
        }

        public void Quit()
        {
            lock (gate)
            {
                quitting = true;
                entries.Clear();
                Monitor.PulseAll(gate);
            }
        }

        public void Run(System.Action<System.Exception> onException)
        {
            while (true)
            {
                Entry next;
                lock (gate)
                {
                    while (true)
                    {
                        if (quitting)
                            return;
                        long now = SystemClock.UptimeMillis();
                        if (entries.Count > 0 && entries[0].When <= now)
                        {
                            next = entries[0];
                            entries.RemoveAt(0);
                            executing = true;
                            break;
                        }
                        int wait = entries.Count > 0 ? (int)System.Math.Min(int.MaxValue, entries[0].When - now) : Timeout.Infinite;
                        Monitor.Wait(gate, wait);
                    }
                }
                try
                {
                    next.Action();
                }
                catch (System.Exception e)
                {
                    onException(e);
                }
                finally
                {
                    lock (gate)
                    {
                        executing = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        // Nothing running on the looper and nothing due (messages due later do not count).
        public bool IsIdleNow()
        {
            lock (gate)
                return !executing && !(entries.Count > 0 && entries[0].When <= SystemClock.UptimeMillis());
        }
    }

    public sealed class Looper : Java.Lang.Object
    {
        [System.ThreadStatic] static Looper myLooper;

        internal readonly MessageQueue Queue = new MessageQueue();
        internal readonly Thread OwnerThread;

        Looper(Thread thread) { OwnerThread = thread; }

        public static Looper MainLooper { get; private set; }

        public static Looper MyLooper() => myLooper;

        public static void Prepare()
        {
            if (myLooper != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            myLooper = new Looper(Thread.CurrentThread);
        }

        public static void PrepareMainLooper()
        {
            Prepare();
            MainLooper = myLooper;
        }

        public static void Loop()
        {
            var me = myLooper ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            // An exception thrown by a posted action goes to DeviceHost.ReportCrash and the loop
            // keeps running, whereas on Android it propagates out of Loop.
            me.Queue.Run(e => Android.Runtime.DeviceHost.ReportCrash(e));
        }

        public bool IsCurrentThread => OwnerThread == Thread.CurrentThread;

    }

    public class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()")) { }

        public Handler(Looper looper) { Looper = looper; }

        public Looper Looper { get; }

        public bool Post(System.Action action) => PostAtTime(action, SystemClock.UptimeMillis());
        public bool Post(Java.Lang.IRunnable r) => PostAtTime(r.Run, SystemClock.UptimeMillis(), r);
        public bool PostDelayed(System.Action action, long delayMillis) => PostAtTime(action, SystemClock.UptimeMillis() + System.Math.Max(0, delayMillis));
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostAtTime(r.Run, SystemClock.UptimeMillis() + System.Math.Max(0, delayMillis), r);

        bool PostAtTime(System.Action action, long uptimeMillis, object token = null)
        {
            Looper.Queue.Enqueue(action, uptimeMillis, token ?? this);
            // Always true, even after the queue has quit and silently dropped the action;
            // Android's Handler returns false in that case.
            return true;
        }

    }
}
