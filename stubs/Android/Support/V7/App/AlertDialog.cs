// Stand-in of Android.Support.V7.App.AlertDialog and AppCompatDialog: a titled Dialog whose content is a message, items, a custom view and up to three buttons.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }

        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public class AlertDialog : AppCompatDialog
    {
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        protected AlertDialog(Context context) : base(context)
        {
        }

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
            if (p.Title != null)
            {
                SetTitle(p.Title);
            }
            if (p.Message != null)
            {
                root.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = p.Message });
            }
            if (p.Items != null)
            {
                var list = new LinearLayout(context) { Orientation = Orientation.Vertical, Id = Android.Resource.Id.List };
                for (int i = 0; i < p.Items.Length; i++)
                {
                    int which = i;
                    var item = new TextView(context) { Text = p.Items[i] };
                    var handler = p.ItemsHandler;
                    item.Click += (sender, args) =>
                    {
                        handler?.Invoke(this, new DialogClickEventArgs(which));
                        Dismiss();
                    };
                    list.AddView(item);
                }
                root.AddView(list);
            }
            if (p.View != null)
            {
                root.AddView(p.View);
            }
            AddButton(root, (int)DialogButtonType.Positive, Android.Resource.Id.Button1, p.PositiveText, p.PositiveHandler);
            AddButton(root, (int)DialogButtonType.Negative, Android.Resource.Id.Button2, p.NegativeText, p.NegativeHandler);
            AddButton(root, (int)DialogButtonType.Neutral, Android.Resource.Id.Button3, p.NeutralText, p.NeutralHandler);
            SetContentView(root);
            SetCancelable(p.Cancelable);
        }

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

            internal string Title;
            internal string Message;
            internal Android.Views.View View;
            internal string[] Items;
            internal EventHandler<DialogClickEventArgs> ItemsHandler;
            internal string PositiveText;
            internal EventHandler<DialogClickEventArgs> PositiveHandler;
            internal string NegativeText;
            internal EventHandler<DialogClickEventArgs> NegativeHandler;
            internal string NeutralText;
            internal EventHandler<DialogClickEventArgs> NeutralHandler;
            internal bool Cancelable = true;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                _theme = themeResId;
                Context = themeResId != 0 ? new ContextThemeWrapper(context, themeResId) : context;
            }

            public Context Context { get; }

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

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

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                Items = items;
                ItemsHandler = handler;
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

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                NeutralText = text;
                NeutralHandler = handler;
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

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
