// Stand-in of Android.Support.V7.App.AlertDialog and AppCompatDialog: a Dialog whose content is a message, a custom view and its positive/negative buttons.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public class AlertDialog : AppCompatDialog
    {
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public Button GetButton(int whichButton)
        {
            _buttons.TryGetValue(whichButton, out var button);
            return button;
        }

        private void Setup(Builder p)
        {
            var context = p.Context;
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (p.Message != null)
            {
                root.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = p.Message });
            }
            if (p.View != null)
            {
                root.AddView(p.View);
            }
            AddButton(root, (int)DialogButtonType.Positive, Android.Resource.Id.Button1, p.PositiveText, p.PositiveHandler);
            AddButton(root, (int)DialogButtonType.Negative, Android.Resource.Id.Button2, p.NegativeText, p.NegativeHandler);
            SetContentView(root);
            SetCancelable(p.Cancelable);
        }

        // A button calls its handler, then closes the dialog.
        private void AddButton(ViewGroup root, int which, int id, string text, EventHandler<DialogClickEventArgs> handler)
        {
            if (text == null)
            {
                return;
            }
            var button = new Button(Context) { Id = id, Text = text };
            button.Click += (sender, args) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            };
            _buttons[which] = button;
            root.AddView(button);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly int _theme;

            internal string Message;
            internal Android.Views.View View;
            internal string PositiveText;
            internal EventHandler<DialogClickEventArgs> PositiveHandler;
            internal string NegativeText;
            internal EventHandler<DialogClickEventArgs> NegativeHandler;
            internal bool Cancelable = true;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                _theme = themeResId;
                // A theme id of 0 keeps the given context unwrapped in this stub; the library
                // instead resolves the default alert dialog theme from the context and wraps it.
                Context = themeResId != 0 ? new ContextThemeWrapper(context, themeResId) : context;
            }

            public Context Context { get; }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetView(Android.Views.View view)
            {
                View = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                PositiveText = text;
                PositiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                NegativeText = text;
                NegativeHandler = handler;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                Cancelable = cancelable;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(Context, _theme);
                dialog.Setup(this);
                return dialog;
            }
        }
    }
}
