// Stand-in of Android.Graphics.Drawables (Drawable, BitmapDrawable, ColorDrawable): what was set, with bounds; nothing is drawn.
using System;
using System.IO;
using System.Xml.Linq;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        Rect _bounds = new Rect();

        protected Drawable() { }

        /// <summary>What this drawable shows, for the screen dump ("drawable/name", "color #..").</summary>
        internal string Note { get; set; }

        public Rect Bounds { get { return _bounds; } set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); } }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            if (_bounds.Left != left || _bounds.Top != top || _bounds.Right != right || _bounds.Bottom != bottom)
            {
                _bounds = new Rect(left, top, right, bottom);
                OnBoundsChange(_bounds);
            }
        }

        protected virtual void OnBoundsChange(Rect bounds) { }

        public abstract void Draw(Canvas canvas);
        public abstract void SetAlpha(int alpha);
        public abstract void SetColorFilter(ColorFilter colorFilter);
        public abstract int Opacity { get; }

        public virtual int IntrinsicWidth { get { return -1; } }
        public virtual int IntrinsicHeight { get { return -1; } }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            SetColorFilter(new PorterDuffColorFilter(color, mode));
        }

        public override string ToString() { return Note ?? GetType().Name; }

        /// <summary>A drawable from a resource file: an image gives a BitmapDrawable, an XML &lt;bitmap&gt; too, other XML a plain drawable.</summary>
        internal static Drawable FromResourceFile(Android.Content.Res.ResourceTable res, string file, string name)
        {
            Drawable result;
            if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                var root = res.LoadXml(file);
                var src = Android.Content.Res.ResourceTable.Attr(root, "src");
                if (root.Name.LocalName == "bitmap" && src != null)
                {
                    var inner = res.Reference(src);
                    result = inner != 0 ? res.GetDrawable(inner) : new XmlDrawable();
                }
                else if (root.Name.LocalName == "color" && Android.Content.Res.ResourceTable.Attr(root, "color") != null)
                    result = new ColorDrawable(new Color(res.ParseColor(Android.Content.Res.ResourceTable.Attr(root, "color"))));
                else
                    result = new XmlDrawable();
            }
            else
            {
                var bytes = File.ReadAllBytes(file);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                if (bitmap == null)
                    throw new Android.Content.Res.Resources.NotFoundException("Cannot decode " + file);
                result = new BitmapDrawable(bitmap);
            }
            result.Note = name;
            return result;
        }

        /// <summary>A shape, selector or layer list read from XML: nothing to draw on the stand-in screen.</summary>
        sealed class XmlDrawable : Drawable
        {
            public override void Draw(Canvas canvas) { }
            public override void SetAlpha(int alpha) { }
            public override void SetColorFilter(ColorFilter colorFilter) { }
            public override int Opacity { get { return 0; } }
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; Note = "color " + color; }
        public Color Color { get; set; }
        public override void Draw(Canvas canvas) { }
        public override void SetAlpha(int alpha) { var c = Color; c.A = (byte)alpha; Color = c; }
        public override void SetColorFilter(ColorFilter colorFilter) { }
        public override int Opacity { get { return Color.A == 255 ? -1 : Color.A == 0 ? -2 : -3; } }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
        public Shader.TileMode TileModeX { get; set; }
        public Paint Paint { get; } = new Paint();

        public override int IntrinsicWidth { get { return Bitmap == null ? -1 : Bitmap.Width; } }
        public override int IntrinsicHeight { get { return Bitmap == null ? -1 : Bitmap.Height; } }

        public override void Draw(Canvas canvas) { }
        public override void SetAlpha(int alpha) { Paint.Alpha = alpha; }
        public override void SetColorFilter(ColorFilter colorFilter) { Paint.SetColorFilter(colorFilter); }
        public override int Opacity { get { return -3; } }
    }
}
