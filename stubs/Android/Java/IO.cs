// Stand-in of the Java.IO types the app uses: files of the device's file system (the host's) and readers over .NET streams.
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
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public File AbsoluteFile => new File(AbsolutePath);

        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (System.IO.Directory.Exists(Path) && System.IO.Directory.GetFileSystemEntries(Path).Length == 0) { System.IO.Directory.Delete(Path); return true; }
            return false;
        }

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
