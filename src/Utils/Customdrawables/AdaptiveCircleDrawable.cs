/*
 * Draws a solid anti-aliased circle that fills as much of the drawable's bounds as fits.
 * OnBoundsChange caches the size and Draw reads it, so the radius is zero until bounds are set.
 * Subclasses pick the fill through the protected paint, and alpha and color filter calls go
 * straight to that paint.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Colors = System.Drawing.Color;
using AColors= Android.Graphics.Color;
namespace Utils.Customdrawables
{
    class AdaptiveCircleDrawable :Drawable
    {

        protected Paint MPaint
        {
            get { return _mPaint; }
        }
        private readonly Paint _mPaint =  new Paint(PaintFlags.AntiAlias);
        private int _width;
        private int _height;

        public override void Draw(Canvas canvas)
        {
            // Integer halves give the centre and the radius: bounds of 101 by 60 give a centre of
            // (50, 30) and a radius of 30, the smaller half.
            canvas.DrawCircle(_width/2, _height/2, Math.Min(_width/2, _height/2), _mPaint);
        }

        public override void SetAlpha(int alpha)
        {
            _mPaint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            _mPaint.SetColorFilter(cf);
        }

        public override int Opacity
        {
            get { return 0; }
        }

        protected override void OnBoundsChange(Rect bounds)
        {
            base.OnBoundsChange(bounds);
            _width = bounds.Width();
            _height = bounds.Height();
        }
    }
}
