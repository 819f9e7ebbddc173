// Stand-in of the Java.IO types the app uses: files of the phone (the app's folders in the data folder, the system's paths in a folder of their own under it) and readers over .NET streams.
namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path, "/");

        // The app's own folders are the data folder's; every other path is the phone's system, a folder of its own under the data folder.
        internal string HostPath
        {
            get
            {
                var data = Android.Runtime.DeviceHost.DataDir;
                var full = System.IO.Path.GetFullPath(Path, "/");
                if (full == data || full.StartsWith(data + System.IO.Path.DirectorySeparatorChar))
                    return full;
                return System.IO.Path.Combine(data, "device", "rootfs", full.TrimStart('/'));
            }
        }

        public bool Exists() => System.IO.File.Exists(HostPath) || System.IO.Directory.Exists(HostPath);

        public override string ToString() => Path;
    }

    public abstract class Reader : Java.Lang.Object
    {
        public abstract int Read();
        public abstract void Close();
    }

    public class InputStreamReader : Reader
    {
        internal readonly System.IO.StreamReader reader;

        public InputStreamReader(System.IO.Stream @in) : this(@in, "utf-8") { }

        public InputStreamReader(System.IO.Stream @in, string charsetName)
        {
            if (@in == null)
                throw new Java.Lang.NullPointerException("in == null");
            reader = new System.IO.StreamReader(@in, System.Text.Encoding.GetEncoding(charsetName));
        }

        public override int Read() => reader.Read();
        public override void Close() => reader.Dispose();
    }

    public class BufferedReader : Reader
    {
        readonly Reader @in;

        public BufferedReader(Reader @in) { this.@in = @in; }

        public override int Read() => @in.Read();

        public string ReadLine()
        {
            if (@in is InputStreamReader isr)
                return isr.reader.ReadLine();
            var sb = new System.Text.StringBuilder();
            int c;
            while ((c = @in.Read()) != -1)
            {
                if (c == '\n')
                    return sb.ToString();
                if (c != '\r')
                    sb.Append((char)c);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }

        public override void Close() => @in.Close();
    }
}
