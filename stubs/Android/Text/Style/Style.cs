// Stand-in of Android.Text.Style: clickable spans (a tap on a TextView with LinkMovementMethod reaches them).
namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan() { }

        public abstract void OnClick(Android.Views.View widget);
    }

    /// <summary>A link of Html.FromHtml: a tap opens the URL in the browser (another app on the device).</summary>
    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }

        public string URL { get; }

        public override void OnClick(Android.Views.View widget)
        {
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL));
            widget.Context.StartActivity(intent);
        }
    }
}
