/*
 * Data contract for a whole form: its id, version, header, button and processing texts, and its
 * ordered list of fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Forms
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(List<int>))]
    public class Form
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public long Version { get; set; }
        [DataMember]
        public string Header { get; set; }
        [DataMember]
        public string SubmitButton { get; set; }
        [DataMember]
        public string FormProcessingText { get; set; }
        [DataMember]
        public List<Field> Fields { get; set; }
    }
}
