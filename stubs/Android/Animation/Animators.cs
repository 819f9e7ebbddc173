// Stand-in of Android.Animation (Animator, ValueAnimator, ObjectAnimator, ArgbEvaluator): the animated property takes its final value on the main looper.
using System;

namespace Android.Animation
{
    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public interface ITypeEvaluator : Android.Runtime.IJavaObject
    {
    }

    public class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
        public ArgbEvaluator() { }
    }

    public abstract class Animator : Java.Lang.Object
    {
        public abstract void Start();
    }

    public class ValueAnimator : Animator
    {
        internal int[] IntValues;

        public long Duration { get; private set; } = 300;
        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;
        internal ITypeEvaluator Evaluator { get; private set; }

        public void SetEvaluator(ITypeEvaluator value) { Evaluator = value; }

        internal void SetDurationInternal(long duration) { Duration = duration; }

        /// <summary>The value the animation ends on: with Reverse and an odd repeat count it comes back to the first one.</summary>
        internal int FinalIntValue
        {
            get
            {
                bool back = RepeatMode == ValueAnimatorRepeatMode.Reverse && RepeatCount > 0 && RepeatCount % 2 == 1;
                return back ? IntValues[0] : IntValues[IntValues.Length - 1];
            }
        }

        public override void Start() { }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object _target;
        string _property;

        ObjectAnimator() { }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            return new ObjectAnimator { _target = target, _property = propertyName, IntValues = values };
        }

        public ObjectAnimator SetDuration(long duration)
        {
            SetDurationInternal(duration);
            return this;
        }

        /// <summary>
        /// Android animates over Duration and repeats. This stub posts only the end value, once.
        /// With a negative (infinite) repeat count it applies nothing at all.
        /// </summary>
        public override void Start()
        {
            if (IntValues == null || IntValues.Length == 0 || RepeatCount < 0)
                return;
            int value = FinalIntValue;
            Android.Runtime.DeviceHost.Post(() => Apply(value));
        }

        void Apply(int value)
        {
            var view = _target as Android.Views.View;
            // Only backgroundColor on a View is set here. Android's ObjectAnimator calls the named
            // property's setter on any target.
            if (view != null && _property == "backgroundColor")
                view.SetBackgroundColor(new Android.Graphics.Color(value));
            else
                Android.Util.Log.Warn("ObjectAnimator", "property " + _property + " of " + _target + " not animated");
        }
    }
}
