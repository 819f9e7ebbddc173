// Stand-in of Android.Views.LayoutInflater: builds view objects from the layout XML under Resources/layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        /// <summary>
        /// A new inflater on each call, where Android returns the one the context keeps as its
        /// layout-inflater service.
        /// </summary>
        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public LayoutInflater CloneInContext(Context newContext)
        {
            return new LayoutInflater(newContext);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var table = ResourceTable.Current;
            var xml = table.XmlResource(resource, "layout");
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(table, xml, root);
                return root;
            }
            var attrs = new XmlAttributeSet(table, xml, null);
            var view = CreateView(xml, attrs);
            ViewGroup.LayoutParams p = null;
            if (root != null)
            {
                p = root.GenerateLayoutParams(attrs);
                if (!attachToRoot)
                    view.LayoutParameters = p;
            }
            InflateChildren(table, xml, view);
            if (root != null && attachToRoot)
            {
                root.AddView(view, p);
                return root;
            }
            return view;
        }

        void InflateChildren(ResourceTable table, XElement parentXml, View parent)
        {
            var group = parent as ViewGroup;
            foreach (var el in parentXml.Elements())
            {
                var tag = el.Name.LocalName;
                // Skipped here, unlike Android, which gives the enclosing view the initial focus
                // for a requestFocus element.
                if (tag == "requestFocus")
                    continue;
                if (group == null)
                    throw new InflateException(parent.GetType().Name + " cannot hold child views (<" + tag + ">)");
                if (tag == "merge")
                    throw new InflateException("<merge /> must be the root element");
                if (tag == "include")
                {
                    Include(table, el, group);
                    continue;
                }
                var attrs = new XmlAttributeSet(table, el, null);
                var view = CreateView(el, attrs);
                var p = group.GenerateLayoutParams(attrs);
                InflateChildren(table, el, view);
                group.AddView(view, p);
            }
        }

        void Include(ResourceTable table, XElement include, ViewGroup parent)
        {
            var layout = (string)include.Attribute("layout");
            int id = layout == null ? 0 : table.Reference(layout);
            if (id == 0)
                throw new InflateException("You must specify a valid layout reference in <include layout=\"@layout/...\" /> (" + layout + ")");
            var xml = table.XmlResource(id, "layout");
            if (xml.Name.LocalName == "merge")
            {
                InflateChildren(table, xml, parent);
                return;
            }
            var attrs = new XmlAttributeSet(table, xml, include);
            var view = CreateView(xml, attrs);
            // The include's layout_width/height win only when both are given, as on the platform.
            bool own = ResourceTable.Attr(include, "layout_width") != null && ResourceTable.Attr(include, "layout_height") != null;
            var p = parent.GenerateLayoutParams(new XmlAttributeSet(table, own ? include : xml, null));
            InflateChildren(table, xml, view);
            parent.AddView(view, p);
        }

        View CreateView(XElement el, XmlAttributeSet attrs)
        {
            var name = el.Name.LocalName;
            if (name == "view")
                name = (string)el.Attribute("class") ?? throw new InflateException("<view> needs a class attribute");
            return CreateView(name, attrs);
        }

        internal View CreateView(string name, IAttributeSet attrs)
        {
            var type = ViewType(name);
            if (type == null)
                throw new InflateException("Error inflating class " + name + ": no such view type");
            ConstructorInfo ctor = attrs != null ? type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) : null;
            object[] args = { Context, attrs };
            // Falls back to a (Context) constructor, unlike Android, which needs the (Context,
            // AttributeSet) one and fails to inflate without it.
            if (ctor == null)
            {
                ctor = type.GetConstructor(new[] { typeof(Context) });
                args = new object[] { Context };
            }
            if (ctor == null)
                throw new InflateException("Error inflating class " + name + ": no (Context, IAttributeSet) constructor");
            try
            {
                return (View)ctor.Invoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // The constructor's own exception is rethrown unwrapped, unlike Android, which
                // wraps it in an InflateException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static readonly object TypesGate = new object();
        static Dictionary<string, Type> _viewTypes;
        static int _assemblyCount;

        /// <summary>The view class of a tag: plain names in Android.Widget/Views/Webkit, dotted names by full name ignoring case
        /// (Java packages "android.support.v7.widget.X", "com.facebook.X" = Xamarin.Facebook.X, the app's .NET names).</summary>
        static Type ViewType(string name)
        {
            var candidates = new List<string>();
            if (name.IndexOf('.') < 0)
            {
                candidates.Add("Android.Widget." + name);
                candidates.Add("Android.Views." + name);
                candidates.Add("Android.Webkit." + name);
            }
            else
            {
                candidates.Add(name);
                if (name.StartsWith("com.facebook.", StringComparison.OrdinalIgnoreCase))
                    candidates.Add("Xamarin.Facebook." + name.Substring("com.facebook.".Length));
                if (name.StartsWith("android.support.design.", StringComparison.OrdinalIgnoreCase))
                    candidates.Add("Android.Support.Design.Widget." + name.Substring(name.LastIndexOf('.') + 1));
            }
            lock (TypesGate)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (_viewTypes == null || assemblies.Length != _assemblyCount)
                {
                    _viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (var asm in assemblies)
                    {
                        if (asm.IsDynamic)
                            continue;
                        Type[] types;
                        try { types = asm.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        catch { continue; }
                        foreach (var t in types)
                            if (t.FullName != null && typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !_viewTypes.ContainsKey(t.FullName))
                                _viewTypes[t.FullName] = t;
                    }
                    _assemblyCount = assemblies.Length;
                }
                foreach (var c in candidates)
                {
                    Type t;
                    if (_viewTypes.TryGetValue(c, out t))
                        return t;
                }
                return null;
            }
        }
    }

    /// <summary>The attributes of a layout element (and of the &lt;include&gt; that brought it in, whose id, visibility and layout_* win).</summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly ResourceTable _table;
        readonly XElement _element;
        readonly XElement _include;

        public XmlAttributeSet(ResourceTable table, XElement element, XElement include)
        {
            _table = table;
            _element = element;
            _include = include;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            XName xn = string.IsNullOrEmpty(namespaceUri) ? name : XName.Get(name, namespaceUri);
            if (_include != null && (name == "id" || name == "visibility" || name.StartsWith("layout_")))
            {
                var o = _include.Attribute(xn);
                if (o != null)
                    return o.Value;
            }
            var a = _element.Attribute(xn);
            return a == null ? null : a.Value;
        }

        /// <summary>An android: attribute (a plain one of that name also counts).</summary>
        public string Android(string name)
        {
            // An attribute with no namespace also counts here, while Android looks up a view's
            // styled attributes only in the android: namespace.
            return GetAttributeValue(ResourceTable.AndroidNs.NamespaceName, name) ?? GetAttributeValue(null, name);
        }

        /// <summary>An attribute of the app's own namespace (app:/res-auto), by local name.</summary>
        public string App(string name)
        {
            var a = _element.Attributes().FirstOrDefault(x => x.Name.LocalName == name && x.Name.Namespace != ResourceTable.AndroidNs && x.Name.Namespace != XNamespace.None);
            return a == null ? null : a.Value;
        }

        public string Text(string name)
        {
            var v = Android(name);
            return v == null ? null : _table.ResolveText(v);
        }

        public bool? Bool(string name)
        {
            var v = Text(name);
            if (v == null)
                return null;
            return string.Equals(v.Trim(), "true", StringComparison.OrdinalIgnoreCase);
        }

        public int? Int(string name)
        {
            var v = Text(name);
            int i;
            return v != null && int.TryParse(v.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int?)null;
        }

        public float? Dimension(string name)
        {
            var v = Android(name);
            // A theme reference starting with ? gives null here, where Android resolves it from
            // the current theme.
            if (v == null || v.StartsWith("?"))
                return null;
            try { return _table.ParseDimension(v); }
            catch (FormatException) { return null; }
        }

        public int? Color(string name)
        {
            var v = Android(name);
            if (v == null || v.StartsWith("?"))
                return null;
            try { return _table.ParseColor(v); }
            catch (Exception) { return null; }
        }

        public int LayoutSize(string name)
        {
            var v = Android(name);
            switch (v)
            {
                // A missing size gives wrap_content, and so does one that cannot be parsed as a
                // dimension, unlike Android, which fails asking for a layout_width or
                // layout_height attribute.
                case null:
                case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
            }
            var d = Dimension(name);
            return d == null ? ViewGroup.LayoutParams.WrapContent : (int)d.Value;
        }
    }
}
