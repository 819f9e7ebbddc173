/*
 * A language option with an id and a name. ToString gives "Language (name, id)", name first,
 * whereas Outlet puts its id first.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    [Serializable]
    [DataContract]
    public class Language
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        public Language()
        {
        }

        public Language(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return "Language (" + Name + ", " + Id + ")";
        }
    }
}
