// Stand-in of Org.Xml.Sax.IXMLReader (only named as a parameter type of Html.ITagHandler.HandleTag).
namespace Org.Xml.Sax
{
    public interface IXMLReader : Android.Runtime.IJavaObject
    {
    }
}
