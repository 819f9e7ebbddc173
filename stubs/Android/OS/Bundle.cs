// Stand-in of Android.OS.Bundle: a key -> value map of the types the app puts in intents, fragments and saved state.
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle b)
        {
            if (b != null)
                foreach (var kv in b.map)
                    map[kv.Key] = kv.Value;
        }

        internal IEnumerable<KeyValuePair<string, object>> Entries => map;

        public int Size() => map.Count;
        public bool ContainsKey(string key) => key != null && map.ContainsKey(key);
        public void Remove(string key) { if (key != null) map.Remove(key); }
        public void PutAll(Bundle bundle) { foreach (var kv in bundle.map) map[kv.Key] = kv.Value; }

        internal void PutValue(string key, object value) => map[key] = value;
        internal object GetValue(string key) => key != null && map.TryGetValue(key, out var v) ? v : null;

        T Get<T>(string key, T defaultValue)
        {
            if (key != null && map.TryGetValue(key, out var v) && v is T t)
                return t;
            return defaultValue;
        }

        public Java.Lang.Object Get(string key) => Java.Lang.Object.Box(GetValue(key));

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => GetValue(key) is string s ? s : defaultValue;

        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);

        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);

        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);



        public void PutByteArray(string key, byte[] value) => map[key] = value;
        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);


        public void PutStringArray(string key, string[] value) => map[key] = value;
        public string[] GetStringArray(string key) => Get<string[]>(key, null);



        public void PutBundle(string key, Bundle value) => map[key] = value;
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);

        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => GetValue(key) as Java.Lang.Object;


        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var kv in map)
                parts.Add(kv.Key + "=" + (kv.Value is byte[] b ? "byte[" + b.Length + "]" : kv.Value));
            return "Bundle[{" + string.Join(", ", parts) + "}]";
        }
    }
}
