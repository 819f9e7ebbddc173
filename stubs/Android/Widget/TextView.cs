// Stand-in of Android.Widget text widgets (TextView, EditText, Button, CompoundButton, CheckBox, RadioButton): text, state and events in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string _text = "";
        readonly List<LinkSpan> _clickableSpans = new List<LinkSpan>();

        sealed class LinkSpan
        {
            public int Start;
            public int End;
            public Android.Text.Style.ClickableSpan Span;
        }

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            if (a == null)
                return;
            var text = a.Text("text");
            if (text != null)
                _text = text;
            // Only these attributes are read from XML; others such as textStyle, gravity, maxLines
            // or ellipsize keep their defaults in this stub, unlike Android, which applies them.
            Hint = a.Text("hint");
            var size = a.Dimension("textSize");
            if (size != null)
                TextSize = size.Value;
            var input = a.Android("inputType");
            if (input != null)
                InputType = ParseInputType(input);
            if (a.Bool("password") == true)
                TransformationMethod = PasswordTransformationMethod.Instance;
            var digits = a.Text("digits");
            if (digits != null)
                KeyListener = DigitsKeyListener.GetInstance(digits);
            var ime = a.Android("imeOptions");
            if (ime != null)
                ImeOptions = ParseImeOptions(ime);
            if (a.Bool("singleLine") == true)
                SetSingleLine(true);
            var color = a.Color("textColor");
            if (color != null)
                TextColor = new Color(color.Value);
        }

        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        static InputTypes ParseInputType(string value)
        {
            InputTypes result = InputTypes.Null;
            foreach (var part in value.Split('|').Select(p => p.Trim()))
            {
                switch (part)
                {
                    case "text": result |= InputTypes.ClassText; break;
                    case "textMultiLine": result |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "textCapSentences": result |= InputTypes.ClassText | InputTypes.TextFlagCapSentences; break;
                    case "textEmailAddress": result |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textUri": result |= InputTypes.ClassText | InputTypes.TextVariationUri; break;
                    case "textPersonName": result |= InputTypes.ClassText | InputTypes.TextVariationPersonName; break;
                    case "textPassword": result |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textVisiblePassword": result |= InputTypes.ClassText | InputTypes.TextVariationVisiblePassword; break;
                    case "number": result |= InputTypes.ClassNumber; break;
                    case "numberDecimal": result |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberPassword": result |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "phone": result |= InputTypes.ClassPhone; break;
                    case "date": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate; break;
                    case "time": result |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationTime; break;
                    case "datetime": result |= InputTypes.ClassDatetime; break;
                }
            }
            return result;
        }

        static ImeAction ParseImeOptions(string value)
        {
            // Returns the first action name found and drops flags such as flagNoExtractUi, unlike
            // Android, which keeps them in the ime options.
            foreach (var part in value.Split('|').Select(p => p.Trim()))
            {
                switch (part)
                {
                    case "actionDone": return ImeAction.Done;
                    case "actionNext": return ImeAction.Next;
                    case "actionGo": return ImeAction.Go;
                    case "actionSearch": return ImeAction.Search;
                    case "actionSend": return ImeAction.Send;
                    case "actionNone": return ImeAction.None;
                }
            }
            return ImeAction.Unspecified;
        }

        // ---- text ----

        public string Text
        {
            get { return _text; }
            set { SetTextInternal(value ?? "", null); }
        }

        void SetTextInternal(string text, Java.Lang.ICharSequence styled)
        {
            var before = _text;
            _text = text;
            _clickableSpans.Clear();
            AddSpans(styled, 0);
            RequestLayout();
            OnTextChanged(0, before.Length, text.Length);
        }

        void AddSpans(Java.Lang.ICharSequence styled, int offset)
        {
            var spanned = styled as SpannableStringInternal;
            if (spanned == null)
                return;
            foreach (var s in spanned.Spans.OrderBy(s => s.Start))
            {
                var click = s.What as Android.Text.Style.ClickableSpan;
                if (click != null)
                    _clickableSpans.Add(new LinkSpan { Start = s.Start + offset, End = s.End + offset, Span = click });
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            // Returns plain text, so spans set through the setter are lost, unlike Android, whose
            // getText keeps them.
            get { return new Java.Lang.String(_text); }
            set { SetTextInternal(value == null ? "" : value.ToString(), value); }
        }

        /// <summary>The error shown on the field (null: none); typing clears it, as on the platform.</summary>
        public string Error { get; set; }

        public void Append(Java.Lang.ICharSequence text)
        {
            var added = text == null ? "" : text.ToString();
            int at = _text.Length;
            _text = _text + added;
            AddSpans(text, at);
            RequestLayout();
            OnTextChanged(at, 0, added.Length);
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        void OnTextChanged(int start, int before, int after)
        {
            var handler = TextChanged;
            if (handler != null)
                handler(this, new TextChangedEventArgs(_text, start, before, after));
        }

        public string Hint { get; set; }

        public InputTypes InputType { get; set; }

        public IKeyListener KeyListener { get; set; }

        public ITransformationMethod TransformationMethod { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public ImeAction ImeOptions { get; set; }

        public bool LinksClickable { get; set; } = true;

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        /// <summary>Text size in pixels (14sp by default).</summary>
        public float TextSize { get; set; } = 14 * 3f;

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = TypedValue.ApplyDimension(unit, size, Android.Content.Res.ResourceTable.Current.DisplayMetrics);
        }

        internal Color TextColor { get; private set; } = Color.Black;

        public void SetTextColor(Color color) { TextColor = color; }

        /// <summary>
        /// The colour is ignored, unlike Android, which applies it to the hint.
        /// </summary>
        public void SetHintTextColor(Color color) { }

        /// <summary>
        /// The colour is ignored, unlike Android, which applies it to links.
        /// </summary>
        public void SetLinkTextColor(Color color) { }

        public Typeface Typeface { get; private set; } = Typeface.Default;

        /// <summary>
        /// The style argument is ignored, unlike Android, which applies bold or italic to the
        /// typeface.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }

        internal bool SingleLine { get; private set; }

        public void SetSingleLine(bool singleLine) { SingleLine = singleLine; }

        // ---- editor actions ----

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key: the key listener sees Enter first, then the EditorAction handlers.</summary>
        internal bool PressActionKey()
        {
            if (DispatchKey(Keycode.Enter))
                return true;
            var handler = EditorAction;
            if (handler == null)
                return false;
            var action = ImeOptions == ImeAction.Unspecified ? ImeAction.Done : ImeOptions;
            var args = new EditorActionEventArgs(true, action, null);
            handler(this, args);
            return args.Handled;
        }

        // ---- typing and tapping ----

        /// <summary>Text typed by the user: replaces the text, keeping only what the key listener accepts.</summary>
        internal override bool TypeText(string text)
        {
            Error = null;
            var digits = KeyListener as DigitsKeyListener ?? KeyListenerOfInputType();
            Text = digits != null ? digits.Filter(text) : text;
            return true;
        }

        /// <summary>The keys a number, phone or date field's keyboard offers, as the platform's input type sets them.</summary>
        DigitsKeyListener KeyListenerOfInputType()
        {
            switch ((int)InputType & 15)
            {
                case (int)InputTypes.ClassNumber:
                    return DigitsKeyListener.GetInstance("0123456789" + (((int)InputType & 4096) != 0 ? "-+" : "") + (((int)InputType & 8192) != 0 ? ".," : ""));
                case (int)InputTypes.ClassPhone:
                    return DigitsKeyListener.GetInstance("0123456789+-*#(),./;NPW ");
                case (int)InputTypes.ClassDatetime:
                    return DigitsKeyListener.GetInstance("0123456789.,/-: ");
            }
            return null;
        }

        /// <summary>
        /// Android's performClick only calls the click listener and never reaches a span; a link
        /// there is opened by a touch at its position through LinkMovementMethod.
        /// </summary>
        public override bool PerformClick()
        {
            // A tap on a link (LinkMovementMethod) reaches the first clickable span.
            if (MovementMethod is LinkMovementMethod && LinksClickable && _clickableSpans.Count > 0)
            {
                _clickableSpans[0].Span.OnClick(this);
                return true;
            }
            return base.PerformClick();
        }

        internal bool HasLinks { get { return MovementMethod is LinkMovementMethod && LinksClickable && _clickableSpans.Count > 0; } }

        /// <summary>The links of the text, one line each (a TextView with more than one link).</summary>
        protected internal override void DescribeItems(List<string> lines, int depth)
        {
            if (!HasLinks || _clickableSpans.Count < 2)
                return;
            for (int i = 0; i < _clickableSpans.Count; i++)
            {
                var l = _clickableSpans[i];
                int start = Math.Max(0, Math.Min(l.Start, _text.Length));
                int end = Math.Max(start, Math.Min(l.End, _text.Length));
                lines.Add(new string(' ', depth * 2) + "[" + i + "] link " + ViewDriver.Quote(_text.Substring(start, end - start)));
            }
        }

        /// <summary>Taps link n of the text.</summary>
        protected internal override bool PickItem(int position)
        {
            if (!HasLinks || position < 0 || position >= _clickableSpans.Count)
                return false;
            _clickableSpans[position].Span.OnClick(this);
            return true;
        }

        internal override int ContentWidth(int available)
        {
            int longest = (_text.Length == 0 ? (Hint ?? "") : _text).Split('\n').Max(l => l.Length);
            return Math.Min(available, (int)(longest * TextSize * 0.55f));
        }

        internal override int ContentHeight(int width)
        {
            var shown = _text.Length == 0 ? (Hint ?? "") : _text;
            int perLine = Math.Max(1, (int)(Math.Max(width, 1) / (TextSize * 0.55f)));
            int lines = SingleLine ? 1 : shown.Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
            if (_text.Length == 0 && string.IsNullOrEmpty(Hint) && !(this is EditText))
                lines = 0;
            return (int)(lines * TextSize * 1.2f);
        }

        internal string ShownText
        {
            get
            {
                if (TransformationMethod is PasswordTransformationMethod)
                    return new string('•', _text.Length);
                return _text;
            }
        }

        protected internal override string DescribeState()
        {
            var parts = new List<string>();
            if (_text.Length > 0)
                parts.Add(ViewDriver.Quote(ShownText));
            if (this is EditText && !string.IsNullOrEmpty(Hint))
                parts.Add("hint=" + ViewDriver.Quote(Hint));
            if (HasLinks)
                parts.Add("link");
            if (Error != null)
                parts.Add("error=" + ViewDriver.Quote(Error));
            return string.Join(" ", parts);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : this(context, null) { }
        public EditText(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Focusable = true;
            FocusableInTouchMode = true;
            Clickable = true;
            var a = attrs as XmlAttributeSet;
            if (a != null)
            {
                if (a.Bool("focusable") == false) Focusable = false;
                if (a.Bool("focusableInTouchMode") == false) FocusableInTouchMode = false;
            }
        }

        protected EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Moves the cursor (not kept: typing replaces the whole text); out of range throws as on the platform.</summary>
        public void SetSelection(int index)
        {
            if (index < 0 || index > Text.Length)
                throw new Java.Lang.RuntimeException("setSelection(" + index + ") out of range for length " + Text.Length);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : this(context, null) { }
        public Button(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            Clickable = a == null || a.Bool("clickable") != false;
            Focusable = true;
        }

        protected Button(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        bool _checked;

        protected CompoundButton(Context context) : this(context, null) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            if (a != null && a.Bool("checked") == true)
                _checked = true;
        }

        protected CompoundButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                // The radio group hears of the change before CheckedChange handlers run, so they
                // already see the other buttons unchecked; Android calls the app's listener first
                // and only then the group.
                OnCheckedChanged();
                var handler = CheckedChange;
                if (handler != null)
                    handler(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void OnCheckedChanged() { }

        public virtual void Toggle() { Checked = !Checked; }

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        protected internal override string DescribeState()
        {
            var s = base.DescribeState();
            return (string.IsNullOrEmpty(s) ? "" : s + " ") + (Checked ? "checked" : "unchecked");
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected CheckBox(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RadioButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>A tap only turns a radio button on.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }

        internal override void OnCheckedChanged()
        {
            var group = Parent as RadioGroup;
            if (group != null)
                group.ChildCheckedChanged(this);
        }
    }
}
