/*
 * Handles ul, ol and li tags during Html text conversion, and the last ul or ol tag seen decides
 * whether an item gets a bullet or a running number. The handler is called for both the start and
 * the end of each tag, but it ignores the opening flag. A toggle therefore makes only every other
 * li call write text. The number counter belongs to the instance and keeps growing across all
 * ordered items it handles.
 */
using Android.Text;
using Android.Text.Style;
using Java.Lang;
using Java.Util;
using Org.Xml.Sax;
using System;
using System.Linq;

namespace Utils.Helpers
{
    public class ListTagHandler : Java.Lang.Object, Android.Text.Html.ITagHandler
    {
        bool first = true;
        
        int index = 1;
        string parent;

        public void HandleTag(bool opening, string tag, IEditable output, IXMLReader xmlReader)
        {
            if (tag == "ul" )
            {
                parent = "ul";
            }
            else if (tag == "ol")
            {
                parent = "ol";
            }

            if (tag == "li")
            {
                if(parent == "ul")
                {
                    // The first li call appends the marker and clears the toggle, and the next
                    // call only sets it back, so a paired ol item with index 3 writes "\n\t3. "
                    // once.
                    if (first)
                    {
                        output.Append("\n\t•");
                        first = false;
                    }
                    else
                    {
                        first = true;
                    }
                }
                else
                {
                    if (first)
                    {
                        output.Append("\n\t" + index + ". ");
                        first = false;
                        index++;
                    }
                    else
                    {
                        first = true;
                    }
                }
            }         
        }
    }
}
