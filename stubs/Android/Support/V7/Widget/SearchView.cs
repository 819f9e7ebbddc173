// Stand-in of Android.Support.V7.Widget.SearchView: a query field (an EditText child, id search_src_text) whose text changes raise QueryTextChange.
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    public class SearchView : LinearLayout
    {
        private readonly EditText _query;
        private string _lastQuery = "";

        public SearchView(Context context) : this(context, null)
        {
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _query = new EditText(context);
            _query.Id = context.Resources.GetIdentifier("search_src_text", "id", context.PackageName);
            _query.TextChanged += (sender, args) => OnQueryTextChanged();
            AddView(_query);
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public int MaxWidth { get; set; }

        /// <summary>
        /// Setting it changes nothing shown in this stub; the library collapses or expands the
        /// query field.
        /// </summary>
        public bool Iconified { get; set; } = true;

        public string QueryHint
        {
            get => _query.Hint;
            set => _query.Hint = value;
        }

        private void OnQueryTextChanged()
        {
            var text = _query.Text ?? "";
            if (text == _lastQuery)
            {
                return;
            }
            _lastQuery = text;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, text));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }
    }
}
