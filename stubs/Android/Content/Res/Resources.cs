// Stand-in of Android.Content.Res (Resources, Configuration, ColorStateList, AssetManager): a resource table read from the app's Resource class and Resources/ folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// Imitates Android.Content.Res with one shared table: ResourceTable.Current finds the app
    /// assembly, from the host or by scanning loaded assemblies for the Resource class, and
    /// rebuilds the table whenever that assembly changes. Building reads framework ids from
    /// Android.Resource, the app's ids from the nested classes of its Resource class, and every
    /// element of the values folder under a kind/name key. Each Resources instance forwards to the
    /// current table, and the getters parse values from the XML on demand, following @ references
    /// and finding files by kind folder.
    /// </summary>
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15
    }

    public sealed class Configuration : Java.Lang.Object
    {
        public ScreenLayout ScreenLayout { get; set; } = ScreenLayout.SizeNormal;
    }

    /// <summary>
    /// Holds one color for every state, whereas Android's ColorStateList also maps state sets to
    /// colors through GetColorForState.
    /// </summary>
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int defaultColor) { DefaultColor = defaultColor; }
        public int DefaultColor { get; }
    }

    /// <summary>
    /// Offers no Open or List as Android's AssetManager does; the table only uses it to map a file
    /// name to a path in the Assets folder beside Resources.
    /// </summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        public AssetManager() { }
        internal string PathOf(string fileName) { return Path.Combine(ResourceTable.Current.AssetsDir, fileName.Replace('/', Path.DirectorySeparatorChar)); }
    }

    /// <summary>
    /// The app's resource table, shared by every Resources object: ids and names from the nested classes of
    /// com.syvetor.partner.fenlenex.Resource, values and files from the Resources folder beside the app assembly.
    /// </summary>
    internal sealed class ResourceTable
    {
        public const string AppResourceClass = "com.syvetor.partner.fenlenex.Resource";
        public const string AppPackage = "com.syvetor.partner.fenlenex";

        static readonly object Gate = new object();
        static ResourceTable _current;
        static Assembly _currentApp;

        public static ResourceTable Current
        {
            get
            {
                lock (Gate)
                {
                    var app = Android.Runtime.DeviceHost.AppAssembly;
                    if (app == null)
                    {
                        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            if (asm.IsDynamic)
                                continue;
                            Type t;
                            try { t = asm.GetType(AppResourceClass, false); } catch { t = null; }
                            if (t != null) { app = asm; break; }
                        }
                    }
                    if (_current == null || app != _currentApp)
                    {
                        var baseDir = app != null && !string.IsNullOrEmpty(app.Location) ? Path.GetDirectoryName(app.Location) : AppContext.BaseDirectory;
                        _current = new ResourceTable(app, Path.Combine(baseDir, "Resources"));
                        _currentApp = app;
                    }
                    return _current;
                }
            }
        }

        static readonly Dictionary<string, string> KindOfClass = new Dictionary<string, string>
        {
            { "Id", "id" }, { "Layout", "layout" }, { "String", "string" }, { "Color", "color" }, { "Dimension", "dimen" },
            { "Integer", "integer" }, { "Boolean", "bool" }, { "Array", "array" }, { "Drawable", "drawable" }, { "Style", "style" },
            { "Menu", "menu" }, { "Animation", "anim" }, { "Animator", "animator" }, { "Mipmap", "mipmap" }, { "Raw", "raw" },
            { "Xml", "xml" }, { "Attribute", "attr" }, { "Font", "font" }, { "Plurals", "plurals" }, { "Transition", "transition" },
            { "Interpolator", "interpolator" }
        };

        readonly object _lock = new object();
        readonly Dictionary<int, KeyValuePair<string, string>> _byId = new Dictionary<int, KeyValuePair<string, string>>();
        readonly Dictionary<string, int> _byName = new Dictionary<string, int>();
        readonly Dictionary<string, int> _byNameIgnoreCase = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, XElement> _values = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, XElement> _xmlCache = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        int _nextGeneratedId = 0x7f3f0000;

        readonly string _dir;
        readonly Configuration _configuration = new Configuration();
        readonly Android.Util.DisplayMetrics _displayMetrics = new Android.Util.DisplayMetrics();

        ResourceTable(Assembly app, string dir)
        {
            _dir = dir;
            AssetsDir = Path.Combine(Path.GetDirectoryName(dir) ?? ".", "Assets");
            ReadFrameworkIds();
            if (app != null)
                ReadIds(app);
            ReadValues();
        }

        public string ResourcesFolder { get { return _dir; } }

        public string AssetsDir { get; }

        public Android.Util.DisplayMetrics DisplayMetrics { get { return _displayMetrics; } }

        public Configuration Configuration { get { return _configuration; } }

        void ReadIds(Assembly app)
        {
            var root = app.GetType(AppResourceClass, false);
            if (root == null)
                return;
            foreach (var nested in root.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                string kind;
                if (!KindOfClass.TryGetValue(nested.Name, out kind))
                    continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int))
                        continue;
                    int value = f.IsLiteral ? (int)f.GetRawConstantValue() : (int)f.GetValue(null);
                    if (!_byId.ContainsKey(value))
                        _byId[value] = new KeyValuePair<string, string>(kind, f.Name);
                    var key = kind + "/" + f.Name;
                    _byName[key] = value;
                    if (!_byNameIgnoreCase.ContainsKey(key))
                        _byNameIgnoreCase[key] = value;
                }
            }
        }

        /// <summary>Android.Resource ids, named "android:snake_name" ("android:button1").</summary>
        void ReadFrameworkIds()
        {
            foreach (var nested in typeof(Android.Resource).GetNestedTypes())
            {
                string kind;
                if (!KindOfClass.TryGetValue(nested.Name, out kind))
                    continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (!f.IsLiteral || f.FieldType != typeof(int))
                        continue;
                    var sb = new System.Text.StringBuilder("android:");
                    for (int i = 0; i < f.Name.Length; i++)
                    {
                        char c = f.Name[i];
                        if (char.IsUpper(c) && i > 0)
                            sb.Append('_');
                        sb.Append(char.ToLowerInvariant(c));
                    }
                    _byId[(int)f.GetRawConstantValue()] = new KeyValuePair<string, string>(kind, sb.ToString());
                }
            }
        }

        void ReadValues()
        {
            // Only the unqualified values folder is read, so folders such as values-fr never take
            // part, unlike Android, which picks values by locale and configuration.
            var folder = Path.Combine(_dir, "values");
            if (!Directory.Exists(folder))
                return;
            foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                XElement root;
                try { root = XElement.Load(file, LoadOptions.PreserveWhitespace); }
                catch (Exception e) { Android.Util.Log.Error("Resources", "Cannot read " + file + ": " + e.Message); continue; }
                foreach (var el in root.Elements())
                {
                    var name = (string)el.Attribute("name");
                    if (name == null)
                        continue;
                    string kind = el.Name.LocalName;
                    switch (kind)
                    {
                        case "item": kind = (string)el.Attribute("type") ?? "item"; break;
                        case "string-array":
                        case "integer-array": kind = "array"; break;
                        case "declare-styleable": continue;
                    }
                    _values[kind + "/" + Normalise(name)] = el;
                }
            }
        }

        static string Normalise(string name) { return name.Replace('.', '_'); }

        // ---- ids and names ----

        internal KeyValuePair<string, string>? Lookup(int id)
        {
            lock (_lock)
            {
                KeyValuePair<string, string> kn;
                if (_byId.TryGetValue(id, out kn))
                    return kn;
                return null;
            }
        }

        /// <summary>Id of kind/name; for ids ("@+id/x") unknown to the Resource class, a new id is made and kept.</summary>
        internal int IdOf(string kind, string name, bool create)
        {
            name = Normalise(name);
            var key = kind + "/" + name;
            lock (_lock)
            {
                int id;
                if (_byName.TryGetValue(key, out id) || _byNameIgnoreCase.TryGetValue(key, out id))
                    return id;
                if (!create)
                    return 0;
                // Ids the Resource class lacks are made at run time, counting up from 0x7f3f0000
                // in the order names are first met, where Android fixes every id at build time.
                id = _nextGeneratedId++;
                _byId[id] = new KeyValuePair<string, string>(kind, name);
                _byName[key] = id;
                _byNameIgnoreCase[key] = id;
                return id;
            }
        }

        /// <summary>
        /// defPackage is ignored and a package prefix is simply cut off, so "android:id/button1" is
        /// looked up among the app's names, which never hold framework ids, and gives 0 unless the
        /// app has its own id of that name, where Android returns the framework id.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name == null)
                return 0;
            int colon = name.IndexOf(':');
            if (colon >= 0)
                name = name.Substring(colon + 1);
            int slash = name.IndexOf('/');
            string kind = defType;
            if (slash >= 0)
            {
                kind = name.Substring(0, slash).TrimStart('@', '+');
                name = name.Substring(slash + 1);
            }
            return kind == null ? 0 : IdOf(kind, name, false);
        }

        /// <summary>
        /// Framework ids give names such as "android:button1", as built in ReadFrameworkIds,
        /// whereas Android returns the bare entry name "button1".
        /// </summary>
        public string GetResourceEntryName(int resid)
        {
            var kn = Lookup(resid);
            if (kn == null)
                throw new Resources.NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
            return kn.Value.Value;
        }

        /// <summary>"kind/name" of an id, for notes in the screen dump.</summary>
        internal string KindAndName(int resid)
        {
            var kn = Lookup(resid);
            return kn == null ? "#0x" + resid.ToString("x") : kn.Value.Key + "/" + kn.Value.Value;
        }

        /// <summary>Entry name of an id, or null when the table does not know it.</summary>
        internal string NameOrNull(int resid)
        {
            var kn = Lookup(resid);
            return kn == null ? null : kn.Value.Value;
        }

        // ---- values ----

        XElement Value(int id, params string[] kinds)
        {
            var kn = Lookup(id);
            if (kn != null)
            {
                XElement el;
                foreach (var kind in kinds.Length == 0 ? new[] { kn.Value.Key } : kinds)
                    if (_values.TryGetValue(kind + "/" + kn.Value.Value, out el))
                        return el;
            }
            throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + (kn == null ? "" : " (" + kn.Value.Key + "/" + kn.Value.Value + ")") + " not found");
        }

        static string Unescape(string s)
        {
            if (s == null)
                return null;
            // Runs of whitespace inside the text are kept as written, whereas Android's resource
            // compiler collapses them to one space outside quotes.
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
                s = s.Substring(1, s.Length - 2);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (i + 4 < s.Length)
                            {
                                sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
                                i += 4;
                            }
                            break;
                        default: sb.Append(n); break;
                    }
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>The text of a value element, following @kind/name references.</summary>
        string Text(XElement el, int depth = 0)
        {
            var raw = el.Value;
            var t = raw.Trim();
            if (t.StartsWith("@") && depth < 10)
            {
                var target = Reference(t);
                if (target != 0)
                    return Text(Value(target, ReferenceKind(t)), depth + 1);
            }
            return Unescape(raw);
        }

        static string ReferenceKind(string reference)
        {
            var body = reference.TrimStart('@', '+');
            int colon = body.IndexOf(':');
            if (colon >= 0)
                body = body.Substring(colon + 1);
            int slash = body.IndexOf('/');
            return slash < 0 ? body : body.Substring(0, slash);
        }

        /// <summary>Id of an "@kind/name" or "@+id/name" reference (0 for framework or unknown references).</summary>
        internal int Reference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
                return 0;
            bool create = reference.StartsWith("@+");
            var body = reference.Substring(create ? 2 : 1);
            if (body.StartsWith("android:"))
                return 0;
            int slash = body.IndexOf('/');
            if (slash < 0)
                return 0;
            var kind = body.Substring(0, slash);
            var name = body.Substring(slash + 1);
            return IdOf(kind, name, create || kind == "id");
        }

        public string GetString(int id)
        {
            return Text(Value(id, "string"));
        }

        public string[] GetStringArray(int id)
        {
            return Value(id, "array").Elements("item").Select(e => Text(e)).ToArray();
        }

        /// <summary>Resolves an attribute value as text: "@string/x" gives the string, anything else the value itself.</summary>
        internal string ResolveText(string value)
        {
            if (value == null)
                return null;
            // A reference to an android: resource gets 0 from Reference and so resolves to an
            // empty string, where Android would give the framework string.
            if (value.StartsWith("@") && !value.StartsWith("@+"))
            {
                int id = Reference(value);
                if (id != 0)
                {
                    try { return Text(Value(id, ReferenceKind(value))); }
                    catch (Resources.NotFoundException) { return ""; }
                }
                return "";
            }
            return value.StartsWith("\\@") || value.StartsWith("\\?") ? value.Substring(1) : value;
        }

        public Android.Graphics.Color GetColor(int id)
        {
            return new Android.Graphics.Color(ColorValue(id));
        }

        int ColorValue(int id)
        {
            var kn = Lookup(id);
            if (kn != null && kn.Value.Value.StartsWith("android:"))
                return FrameworkColor(kn.Value.Value.Substring("android:".Length));
            XElement el;
            if (kn != null && !_values.TryGetValue("color/" + kn.Value.Value, out el))
            {
                var file = FindFile("color", kn.Value.Value);
                if (file != null)
                    return GetColorStateList(id).DefaultColor;
            }
            el = Value(id, "color");
            return ParseColor(Text(el));
        }

        internal int ParseColor(string value)
        {
            value = (value ?? "").Trim();
            if (value.StartsWith("@"))
            {
                if (value.StartsWith("@android:color/"))
                    return FrameworkColor(value.Substring("@android:color/".Length));
                return ColorValue(Reference(value));
            }
            return Android.Graphics.Color.ParseColor(value).ToArgb();
        }

        /// <summary>
        /// Knows only these four framework colors and throws NotFoundException for any other,
        /// though Android defines many more.
        /// </summary>
        static int FrameworkColor(string name)
        {
            switch (name)
            {
                case "white": return unchecked((int)0xFFFFFFFF);
                case "black": return unchecked((int)0xFF000000);
                case "transparent": return 0;
                case "darker_gray": return unchecked((int)0xFFAAAAAA);
                default: throw new Resources.NotFoundException("@android:color/" + name);
            }
        }

        /// <summary>
        /// No state is ever applied: the result is the first item without state_ attributes, else
        /// the last item with a color, so a selector yields one color where Android keeps every
        /// state.
        /// </summary>
        public ColorStateList GetColorStateList(int id)
        {
            var kn = Lookup(id);
            if (kn != null)
            {
                var file = FindFile("color", kn.Value.Value);
                if (file != null)
                {
                    var root = LoadXml(file);
                    int? fallback = null;
                    foreach (var item in root.Elements("item"))
                    {
                        var c = Attr(item, "color");
                        if (c == null)
                            continue;
                        int value = ParseColor(c);
                        if (!item.Attributes().Any(a => a.Name.LocalName.StartsWith("state_")))
                            return new ColorStateList(value);
                        fallback = value;
                    }
                    if (fallback != null)
                        return new ColorStateList(fallback.Value);
                }
            }
            return new ColorStateList(ParseColor(Text(Value(id, "color"))));
        }

        public float GetDimension(int id)
        {
            return ParseDimension(Text(Value(id, "dimen")));
        }

        public int GetDimensionPixelSize(int id)
        {
            float f = GetDimension(id);
            int res = (int)(f >= 0 ? f + 0.5f : f - 0.5f);
            if (res != 0)
                return res;
            if (f == 0)
                return 0;
            return f > 0 ? 1 : -1;
        }

        /// <summary>A dimension ("16dp", "14sp", "3px", "@dimen/x") in pixels of the stand-in screen.</summary>
        internal float ParseDimension(string value)
        {
            value = (value ?? "").Trim();
            if (value.StartsWith("@"))
                return GetDimension(Reference(value));
            string[] units = { "dip", "dp", "sp", "px", "pt", "in", "mm" };
            foreach (var unit in units)
            {
                if (!value.EndsWith(unit, StringComparison.Ordinal))
                    continue;
                var number = float.Parse(value.Substring(0, value.Length - unit.Length).Trim(), CultureInfo.InvariantCulture);
                var m = _displayMetrics;
                switch (unit)
                {
                    case "dip":
                    case "dp": return number * m.Density;
                    case "sp": return number * m.ScaledDensity;
                    case "pt": return number * m.Xdpi / 72f;
                    case "in": return number * m.Xdpi;
                    case "mm": return number * m.Xdpi / 25.4f;
                    default: return number;
                }
            }
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public int GetInteger(int id)
        {
            var t = Text(Value(id, "integer")).Trim();
            return t.StartsWith("0x") ? Convert.ToInt32(t.Substring(2), 16) : int.Parse(t, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int id)
        {
            return bool.Parse(Text(Value(id, "bool")).Trim());
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var kn = Lookup(id);
            if (kn == null)
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            var kind = kn.Value.Key;
            var name = kn.Value.Value;
            if (kind == "color")
                return new Android.Graphics.Drawables.ColorDrawable(GetColor(id));
            var file = FindFile(kind, name);
            if (file == null)
                throw new Resources.NotFoundException("Resource " + kind + "/" + name + " has no file in " + _dir);
            return Android.Graphics.Drawables.Drawable.FromResourceFile(this, file, kind + "/" + name);
        }

        // ---- files (layout, menu, anim, drawable, color, xml) ----

        readonly Dictionary<string, string> _fileCache = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The file of a kind/name in a folder named after the kind (kind-qualifier folders as fallback).</summary>
        internal string FindFile(string kind, string name)
        {
            var key = kind + "/" + name;
            lock (_lock)
            {
                string found;
                if (_fileCache.TryGetValue(key, out found))
                    return found;
                found = null;
                if (Directory.Exists(_dir))
                {
                    // Qualified folders are tried in ordinal name order after the plain one,
                    // regardless of density, locale or orientation, where Android picks the folder
                    // that best matches the device configuration.
                    var folders = Directory.GetDirectories(_dir)
                        .Where(d => { var n = Path.GetFileName(d); return n == kind || n.StartsWith(kind + "-"); })
                        .OrderBy(d => Path.GetFileName(d) == kind ? 0 : 1).ThenBy(d => d, StringComparer.Ordinal);
                    foreach (var folder in folders)
                    {
                        foreach (var file in Directory.GetFiles(folder))
                        {
                            var fn = Path.GetFileName(file);
                            int dot = fn.IndexOf('.');
                            var stem = dot < 0 ? fn : fn.Substring(0, dot);
                            if (string.Equals(stem, name, StringComparison.Ordinal))
                            {
                                found = file;
                                break;
                            }
                            if (found == null && string.Equals(Normalise(stem), name, StringComparison.OrdinalIgnoreCase))
                                found = file;
                        }
                        if (found != null)
                            break;
                    }
                }
                _fileCache[key] = found;
                return found;
            }
        }

        internal XElement LoadXml(string file)
        {
            lock (_lock)
            {
                XElement root;
                if (!_xmlCache.TryGetValue(file, out root))
                {
                    root = XElement.Load(file);
                    _xmlCache[file] = root;
                }
                return root;
            }
        }

        /// <summary>The root element of an XML resource (layout, menu, anim) by id.</summary>
        internal XElement XmlResource(int id, string kind)
        {
            var kn = Lookup(id);
            if (kn == null)
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            var file = FindFile(kind, kn.Value.Value);
            if (file == null)
                throw new Resources.NotFoundException("Resource " + kind + "/" + kn.Value.Value + " (#0x" + id.ToString("x") + ") has no file in " + _dir);
            return LoadXml(file);
        }

        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>An android:name attribute (or a plain one of that name) of an element.</summary>
        internal static string Attr(XElement el, string name)
        {
            var a = el.Attribute(AndroidNs + name) ?? el.Attribute(name);
            return a == null ? null : a.Value;
        }

    }

    public class Resources : Java.Lang.Object
    {
        public Resources() { }

        /// <summary>A Resources object over the app's table (every instance shares it).</summary>
        public static Resources Instance { get; } = new Resources();

        static ResourceTable T { get { return ResourceTable.Current; } }

        public Android.Util.DisplayMetrics DisplayMetrics { get { return T.DisplayMetrics; } }
        public Configuration Configuration { get { return T.Configuration; } }
        public AssetManager Assets { get { return new AssetManager(); } }

        public int GetIdentifier(string name, string defType, string defPackage) { return T.GetIdentifier(name, defType, defPackage); }
        public string GetResourceEntryName(int resid) { return T.GetResourceEntryName(resid); }
        public string GetString(int id) { return T.GetString(id); }
        public string[] GetStringArray(int id) { return T.GetStringArray(id); }
        public Android.Graphics.Color GetColor(int id) { return T.GetColor(id); }
        public ColorStateList GetColorStateList(int id) { return T.GetColorStateList(id); }
        public float GetDimension(int id) { return T.GetDimension(id); }
        public int GetDimensionPixelSize(int id) { return T.GetDimensionPixelSize(id); }
        public int GetInteger(int id) { return T.GetInteger(id); }
        public bool GetBoolean(int id) { return T.GetBoolean(id); }
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) { return T.GetDrawable(id); }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }
}
