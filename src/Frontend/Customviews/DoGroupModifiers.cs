/*
 * Pairs modifier group views with collapsible headers. DoGroupRadioModifier, built on
 * CustomRadioGroup, and DoGroupCheckModifier, a LinearLayout, each create a DoCollapsable that
 * wraps themselves and expose it through CollapsableView. Assigning a group to
 * DoModifierHeader.GroupModifier registers the header for scroll-distance measurement and makes
 * clicks toggle the group. Expand forwards to the group's DoCollapsable and switches the arrow's
 * image and top margin. SetCountModifiers shows a count badge only for multiselect groups.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Frontend.Customviews
{
    public class DoGroupRadioModifier : CustomRadioGroup, CollapsableView
    {
        DoCollapsable _doCollapsable;

        public DoGroupRadioModifier(Context context) : base(context)
        {
            Initialize();
        }

        public DoGroupRadioModifier(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DoGroupRadioModifier(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            // Every constructor path runs this, so DoCollapsable is set as soon as construction
            // finishes.
            _doCollapsable = new DoCollapsable(this);
        }

        public DoCollapsable DoCollapsable
        {
            get { return _doCollapsable; }
        }
    }

    public class DoGroupCheckModifier : LinearLayout, CollapsableView
    {
        DoCollapsable _doCollapsable;

        public DoGroupCheckModifier(Context context) : base(context)
        {
            Initialize();
        }

        public DoGroupCheckModifier(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DoGroupCheckModifier(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            _doCollapsable = new DoCollapsable(this);
        }

        public DoCollapsable DoCollapsable
        {
            get { return _doCollapsable; }
        }
    }

    public class DoModifierHeader : LinearLayout
    {
        CollapsableView _groupModifier;

        public CollapsableView GroupModifier
        {
            get { return _groupModifier; }
            set
            {
                _groupModifier = value;
                // The value must be non-null, because it is dereferenced here before the check
                // below.
                _groupModifier.DoCollapsable.SetHeader(this);
                if (Arrow != null)
                {
                    Arrow.Visibility = _groupModifier != null ? ViewStates.Visible : ViewStates.Gone;
                }
                // The handler reads _groupModifier when clicked and passes its IsCollapsed flag,
                // so a collapsed group expands and an expanded one collapses.
                Click += (sender, e) =>
                {
                    Expand(_groupModifier.DoCollapsable.IsCollapsed);
                };
            }
        }

        /// <summary>
        /// True expands and false collapses. The arrow changes at once, while the group's
        /// IsCollapsed changes only after its animation ends.
        /// </summary>
        public void Expand(bool state, bool animation = true)
        {
            if (_groupModifier != null) _groupModifier.DoCollapsable.Expand(state, animation);

            if (Arrow != null)
            {
                if (state)
                {
                    ArrowSetUp();
                }
                else
                {
                    ArrowSetDown();
                }
                Arrow.RequestLayout();
            }
        }

        public TextView HeaderDescription { get; set; }
        public TextView CountInModifiersGroup { get; set; }
        public View Arrow { get; set; }
        /// <summary>
        /// These are assigned by the owner; Arrow and CountInModifiersGroup may be left null, and
        /// the methods skip them when they are.
        /// </summary>
        public TorriDor.DOGroupModifier.SelectionTypes SelectionType { get; set; }

        void ArrowSetDown()
        {
            // LayoutParams here is LinearLayout.LayoutParams, so the arrow's parent must be a
            // LinearLayout for this cast to succeed.
            var layoutParams = (LayoutParams)Arrow.LayoutParameters;

            layoutParams.TopMargin = Resources.GetDimensionPixelSize(Resource.Dimension.collapsed_arrow_margin);
            Arrow.SetBackgroundResource(Resource.Mipmap.ArrowDown);
        }

        void ArrowSetUp()
        {
            var layoutParams = (LayoutParams)Arrow.LayoutParameters;

            // The up arrow sits higher by arrow_offset_top; for example, a 12px collapsed margin
            // and a 4px offset give 8px.
            var newMargin = this.Resources.GetDimensionPixelSize(Resource.Dimension.collapsed_arrow_margin)
                                       - this.Resources.GetDimensionPixelSize(Resource.Dimension.arrow_offset_top);

            layoutParams.TopMargin = newMargin;
            Arrow.SetBackgroundResource(Resource.Mipmap.ArrowUp);
        }

        public void SetCountModifiers(int count)
        {
            if (CountInModifiersGroup != null)
            {
                // The badge shows only a positive count in a multiselect group. Invisible keeps
                // its space, so the header does not shift when the count drops to zero.
                if (count > 0 && SelectionType == TorriDor.DOGroupModifier.SelectionTypes.Multiselect)
                {
                    CountInModifiersGroup.Text = count.ToString();
                    CountInModifiersGroup.Visibility = ViewStates.Visible;
                }
                else
                {
                    CountInModifiersGroup.Visibility = ViewStates.Invisible;
                }
            }
        }

        /// <summary>
        /// Used by the runtime when it wraps a header object that already exists on the Java side;
        /// it adds no setup of its own.
        /// </summary>
        protected DoModifierHeader(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DoModifierHeader(Context context) : base(context)
        {
        }

        public DoModifierHeader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DoModifierHeader(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public DoModifierHeader(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }
}
