// Stand-in of Java.Interop: the [Export] marker on methods the web page's JavaScript calls.
namespace Java.Interop
{
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Constructor | System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public sealed class ExportAttribute : System.Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
