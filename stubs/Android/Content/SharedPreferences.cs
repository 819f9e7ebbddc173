// Stand-in of Android.Content.ISharedPreferences: preference files kept as XML maps in the device's data folder (shared_prefs/<name>.xml).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    internal sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferencesFile> files = new Dictionary<string, SharedPreferencesFile>();

        readonly string path;
        readonly object gate = new object();
        Dictionary<string, object> map;

        SharedPreferencesFile(string path)
        {
            this.path = path;
            map = Load(path);
        }

        internal static SharedPreferencesFile Get(string name)
        {
            var path = System.IO.Path.Combine(Android.Runtime.DeviceHost.DataDir, "shared_prefs", name + ".xml");
            lock (files)
            {
                if (!files.TryGetValue(path, out var prefs))
                    files[path] = prefs = new SharedPreferencesFile(path);
                return prefs;
            }
        }

        // A new device data folder means other files: forget the open ones.
        internal static void Reset()
        {
            lock (files)
                files.Clear();
        }

        static Dictionary<string, object> Load(string path)
        {
            var map = new Dictionary<string, object>();
            if (!System.IO.File.Exists(path))
                return map;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var name = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                // Only string, int, long and boolean entries are read and any other element is
                // skipped, while Android also keeps float and string-set entries from the same
                // file.
                switch (e.Name.LocalName)
                {
                    case "string": map[name] = e.Value; break;
                    case "int": map[name] = int.Parse(value, inv); break;
                    case "long": map[name] = long.Parse(value, inv); break;
                    case "boolean": map[name] = bool.Parse(value); break;
                }
            }
            return map;
        }

        void Save(Dictionary<string, object> snapshot)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            var root = new XElement("map");
            foreach (var kv in snapshot)
            {
                switch (kv.Value)
                {
                    case string s: root.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case int i: root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(inv)))); break;
                    case long l: root.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l.ToString(inv)))); break;
                    case bool b: root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                }
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            var tmp = path + ".tmp";
            using (var writer = System.Xml.XmlWriter.Create(tmp, new System.Xml.XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), Indent = true }))
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(writer);
            System.IO.File.Move(tmp, path, true);
        }

        T Read<T>(string key, T defValue)
        {
            lock (gate)
            {
                if (key == null || !map.TryGetValue(key, out var v))
                    return defValue;
                if (v is T t)
                    return t;
                throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        public IDictionary<string, object> All
        {
            get { lock (gate) return new Dictionary<string, object>(map); }
        }

        public bool Contains(string key) { lock (gate) return key != null && map.ContainsKey(key); }
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferencesFile prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly object removed = new object();
            bool clear;

            public Editor(SharedPreferencesFile prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                lock (changes)
                    changes[key] = value ?? removed;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                lock (changes)
                    clear = true;
                return this;
            }

            public bool Commit()
            {
                Dictionary<string, object> snapshot;
                lock (prefs.gate)
                {
                    lock (changes)
                    {
                        if (clear)
                            prefs.map.Clear();
                        foreach (var kv in changes)
                        {
                            if (kv.Value == removed)
                                prefs.map.Remove(kv.Key);
                            else
                                prefs.map[kv.Key] = kv.Value;
                        }
                        changes.Clear();
                        clear = false;
                    }
                    snapshot = new Dictionary<string, object>(prefs.map);
                    // If the write fails, Save throws out of Commit and Apply, while Android's
                    // Commit returns false.
                    prefs.Save(snapshot);
                }
                return true;
            }

            /// <summary>
            /// Apply writes the file before it returns, through Commit, while Android's Apply
            /// changes memory at once and writes to disk later in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}
