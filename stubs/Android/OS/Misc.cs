// Stand-in of Android.OS CountDownTimer, Vibrator and Environment.
namespace Android.OS
{
    public abstract class CountDownTimer : Java.Lang.Object
    {
        readonly long millisInFuture;
        readonly long countDownInterval;
        /// <summary>
        /// Falls back to the main looper when the constructing thread has no looper, whereas on
        /// Android creating the timer on such a thread throws.
        /// </summary>
        readonly Handler handler = new Handler(Looper.MyLooper() ?? Looper.MainLooper);
        long stopTimeInFuture;
        bool cancelled;
        readonly object token = new object();

        protected CountDownTimer(long millisInFuture, long countDownInterval)
        {
            this.millisInFuture = millisInFuture;
            this.countDownInterval = countDownInterval;
        }

        public abstract void OnTick(long millisUntilFinished);
        public abstract void OnFinish();

        public CountDownTimer Start()
        {
            lock (token)
                cancelled = false;
            if (millisInFuture <= 0)
            {
                OnFinish();
                return this;
            }
            stopTimeInFuture = SystemClock.UptimeMillis() + millisInFuture;
            Schedule(0);
            return this;
        }

        public void Cancel()
        {
            lock (token)
            {
                cancelled = true;
                handler.Looper.Queue.Remove(token);
            }
        }

        void Schedule(long delay)
        {
            handler.Looper.Queue.Enqueue(Step, SystemClock.UptimeMillis() + delay, token);
        }

        void Step()
        {
            lock (token)
                if (cancelled)
                    return;
            long left = stopTimeInFuture - SystemClock.UptimeMillis();
            if (left <= 0)
            {
                OnFinish();
                return;
            }
            long start = SystemClock.UptimeMillis();
            OnTick(left);
            lock (token)
                if (cancelled)
                    return;
            long spent = SystemClock.UptimeMillis() - start;
            long delay = left < countDownInterval ? left - spent : countDownInterval - spent;
            while (delay < 0)
                delay += countDownInterval;
            Schedule(delay);
        }
    }

    public abstract class Vibrator : Java.Lang.Object
    {
        public abstract void Vibrate(long milliseconds);
    }

    internal sealed class DeviceVibrator : Vibrator
    {
        /// <summary>
        /// Only records a note on DeviceHost, and nothing vibrates.
        /// </summary>
        public override void Vibrate(long milliseconds) => Android.Runtime.DeviceHost.Note("vibrate " + milliseconds + " ms");
    }

    public class Environment : Java.Lang.Object
    {
        Environment() { }
    }
}
