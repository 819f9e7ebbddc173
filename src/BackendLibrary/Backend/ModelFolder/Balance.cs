using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// An extra balance of the client besides the points (presents may be paid from it).
    /// </summary>
    [Serializable]
    [DataContract]
    public class Balance
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public string Type { get; set; }

        public Balance()
        {
        }

        public Balance(int id, int value, string type)
        {
            Id = id;
            Value = value;
            Type = type;
        }
    }
}
