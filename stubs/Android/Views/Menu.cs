// Stand-in of Android.Views menus (IMenu, IMenuItem, MenuInflater, MenuBuilder): the options menu as a plain list read from Resources/menu.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    [System.Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        void SetShowAsAction(ShowAsAction actionEnum);
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
        View ActionView { get; }
        IMenuItem SetActionView(View view);
    }

    /// <summary>An options menu: the items in order, as the device lists and picks them.</summary>
    public class MenuBuilder : Java.Lang.Object, IMenu
    {
        readonly List<MenuItemImpl> _items = new List<MenuItemImpl>();

        public MenuBuilder(Context context) { Context = context; }

        public Context Context { get; }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(itemId, groupId, order, title);
            int at = _items.Count;
            while (at > 0 && _items[at - 1].Order > order)
                at--;
            _items.Insert(at, item);
            return item;
        }

        public IMenuItem FindItem(int id)
        {
            return _items.FirstOrDefault(i => i.ItemId == id);
        }

        public IMenuItem GetItem(int index) { return _items[index]; }

        public int Size() { return _items.Count; }

        public void Clear() { _items.Clear(); }

        sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
        {
            readonly string _title;

            public MenuItemImpl(int id, int groupId, int order, string title)
            {
                ItemId = id;
                GroupId = groupId;
                Order = order;
                _title = title ?? "";
                IsVisible = true;
            }

            public int ItemId { get; }
            public int GroupId { get; }
            public int Order { get; }
            public Java.Lang.ICharSequence TitleFormatted { get { return new Java.Lang.String(_title); } }
            public bool IsVisible { get; private set; }
            public View ActionView { get; private set; }

            internal ShowAsAction ShowAsAction { get; private set; }

            public void SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; }

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }

            public IMenuItem SetActionView(View view)
            {
                ActionView = view;
                return this;
            }

            public override string ToString() { return _title; }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;

        public MenuInflater(Context context) { _context = context; }

        static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        public void Inflate(int menuRes, IMenu menu)
        {
            var table = ResourceTable.Current;
            var root = table.XmlResource(menuRes, "menu");
            AddItems(table, root, menu, 0);
        }

        void AddItems(ResourceTable table, XElement parent, IMenu menu, int groupId)
        {
            foreach (var el in parent.Elements())
            {
                if (el.Name.LocalName == "group")
                {
                    var gid = ResourceTable.Attr(el, "id");
                    // Only the group's id is used; its visible, enabled and checkableBehavior
                    // attributes are ignored, unlike Android, which applies them to the group's
                    // items.
                    AddItems(table, el, menu, gid == null ? 0 : table.Reference(gid));
                    continue;
                }
                // Only direct item and group children are read, so a menu nested inside an item is
                // dropped, where Android builds a submenu from it.
                if (el.Name.LocalName != "item")
                    continue;
                var id = ResourceTable.Attr(el, "id");
                var order = ResourceTable.Attr(el, "orderInCategory");
                // Other item attributes such as icon, enabled, checkable and menuCategory are not
                // read here, though Android applies them.
                var item = menu.Add(groupId, id == null ? 0 : table.Reference(id), order == null ? 0 : int.Parse(order), table.ResolveText(ResourceTable.Attr(el, "title")) ?? "");
                var show = (string)el.Attribute(AppNs + "showAsAction") ?? ResourceTable.Attr(el, "showAsAction");
                if (show != null)
                    item.SetShowAsAction(show.Split('|').Aggregate(ShowAsAction.Never, (a, p) => a | (p.Trim() == "always" ? ShowAsAction.Always : p.Trim() == "ifRoom" ? ShowAsAction.IfRoom : p.Trim() == "withText" ? ShowAsAction.WithText : p.Trim() == "collapseActionView" ? ShowAsAction.CollapseActionView : ShowAsAction.Never)));
                var visible = ResourceTable.Attr(el, "visible");
                if (visible != null)
                    item.SetVisible(visible == "true");
                var viewClass = (string)el.Attribute(AppNs + "actionViewClass") ?? ResourceTable.Attr(el, "actionViewClass");
                if (viewClass != null)
                    item.SetActionView(LayoutInflater.From(_context).CreateView(viewClass, null));
                var layout = (string)el.Attribute(AppNs + "actionLayout") ?? ResourceTable.Attr(el, "actionLayout");
                if (layout != null)
                    item.SetActionView(LayoutInflater.From(_context).Inflate(table.Reference(layout), null));
            }
        }
    }
}
