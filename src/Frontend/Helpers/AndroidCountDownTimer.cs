/*
 * Adapts the platform CountDownTimer to delegates. The base class calls OnTick every
 * countDownInterval milliseconds with the time left, and OnFinish once at the end. Each override
 * forwards to its delegate and skips it when it is null.
 */
using System;
using Android.OS;

namespace Frontend.Helpers
{
    /// <summary>
    /// Count-down timer whose tick and finish are given as delegates.
    /// </summary>
    public class AndroidCountDownTimer : CountDownTimer
    {
        private readonly Action _onFinish;
        private readonly Action<long> _onTick;

        public AndroidCountDownTimer(long millisInFuture, long countDownInterval, Action onFinish, Action<long> onTick)
            : base(millisInFuture, countDownInterval)
        {
            _onFinish = onFinish;
            _onTick = onTick;
        }

        public override void OnFinish()
        {
            _onFinish?.Invoke();
        }

        public override void OnTick(long millisUntilFinished)
        {
            _onTick?.Invoke(millisUntilFinished);
        }
    }
}
