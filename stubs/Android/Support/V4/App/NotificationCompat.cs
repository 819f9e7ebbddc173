// Stand-in of Android.Support.V4.App.NotificationCompat: its Builder fills a stand-in Android.App.Notification that the device's NotificationManager keeps.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Bundle extras);
        }

        public class BigPictureStyle : Style
        {
            private Bitmap _picture;
            private string _summaryText;

            public BigPictureStyle BigPicture(Bitmap b)
            {
                _picture = b;
                return this;
            }

            public BigPictureStyle SetSummaryText(string cs)
            {
                _summaryText = cs;
                return this;
            }

            internal override void Apply(Bundle extras)
            {
                // The summary key is always written, null when SetSummaryText was never called,
                // whereas the library adds it only after that call.
                extras.PutString(Notification.ExtraSummaryText, _summaryText);
                extras.PutParcelable(Notification.ExtraPicture, _picture);
            }
        }

        public class BigTextStyle : Style
        {
            private string _bigText;

            public BigTextStyle BigText(string cs)
            {
                _bigText = cs;
                return this;
            }

            internal override void Apply(Bundle extras)
            {
                extras.PutString(Notification.ExtraBigText, _bigText);
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private string _title;
            private string _text;
            private bool _autoCancel;
            private int _defaults;
            private Style _style;
            private Bitmap _largeIcon;
            private int _smallIcon;
            private int _color;
            private PendingIntent _contentIntent;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetContentTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _autoCancel = autoCancel;
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                _defaults = defaults;
                return this;
            }

            public Builder SetStyle(Style style)
            {
                _style = style;
                return this;
            }

            public Builder SetLargeIcon(Bitmap icon)
            {
                _largeIcon = icon;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _smallIcon = icon;
                return this;
            }

            public Builder SetColor(int argb)
            {
                _color = argb;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _contentIntent = intent;
                return this;
            }

            /// <summary>
            /// No posting time (When) is set here, unlike the library's builder, which stamps the
            /// current time.
            /// </summary>
            public Notification Build()
            {
                var notification = new Notification();
                notification.Extras = new Bundle();
                notification.Extras.PutString(Notification.ExtraTitle, _title);
                notification.Extras.PutString(Notification.ExtraText, _text);
                _style?.Apply(notification.Extras);
                notification.ContentIntent = _contentIntent;
                notification.Defaults = (NotificationDefaults)_defaults;
                if (_autoCancel)
                {
                    notification.Flags |= NotificationFlags.AutoCancel;
                }
                notification.Icon = _smallIcon;
                notification.LargeIcon = _largeIcon;
                notification.Color = _color;
                return notification;
            }
        }
    }
}
