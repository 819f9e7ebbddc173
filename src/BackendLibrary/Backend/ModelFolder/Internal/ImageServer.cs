/*
 * Describes an image server by URL and priority. Equality and hashing use both fields, and
 * PriorityComparator sorts servers with the highest priority first.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
    [Serializable]
    [DataContract]
    public class ImageServer
	{
        [DataMember]
        public string Url { get; set; }
        [DataMember]
        public int Priority { get; set; }
        
		public ImageServer(string url, int priority)
		{
            Url = url;
            Priority = priority;
        }

        public override string ToString()
        {
            return "ImageServer (" + Url + ", " + Priority + ")"; 
        }
    
        /// <summary>
        /// Descending order: a server with priority 5 sorts ahead of one with 2, because comparing
        /// 5 with 2 gives -1.
        /// </summary>
        public static int PriorityComparator(ImageServer first, ImageServer second)
        {
            if (first.Priority != second.Priority)
            {
                if (first.Priority <= second.Priority)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
    
        /// <summary>
        /// Two servers are equal only when the URL strings match exactly, case included, and the
        /// priorities are the same.
        /// </summary>
        protected bool Equals(ImageServer other)
        {
            return string.Equals(Url, other.Url) && (Priority == other.Priority);
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            if(ReferenceEquals(this, obj))
            {
                return true;
            }
            // The runtime types must match exactly, so an ImageServer never equals an instance of
            // a subclass.
            if(obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((ImageServer) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the URL hash and the priority so equal servers get equal hashes;
                // unchecked lets the multiplication by 397 wrap instead of throwing.
                return ((Url != null ? Url.GetHashCode() : 0) * 397) ^ Priority;
            }
        }
    }
}
