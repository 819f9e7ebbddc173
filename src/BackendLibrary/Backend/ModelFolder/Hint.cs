using System;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A tutorial hint of the partner (from partner info): its type and up to two texts.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Hint
    {
        [Serializable]
        [DataContract]
        public class HintText
        {
            [DataMember]
            public string Value { get; set; }

            public HintText()
            {
            }

            public HintText(string value)
            {
                Value = value;
            }

            public override string ToString()
            {
                return Value;
            }
        }

        [DataMember]
        public HintType Type { get; set; }

        [DataMember]
        public HintText Text1 { get; set; }

        [DataMember]
        public HintText Text2 { get; set; }

        public Hint()
        {
        }

        public Hint(HintType type, string text1, string text2)
        {
            Type = type;
            Text1 = text1 == null ? null : new HintText(text1);
            Text2 = text2 == null ? null : new HintText(text2);
        }

        /// <summary>
        /// The partner's hint of this type, or null when the partner has none.
        /// </summary>
        public static Hint GetHintByType(HintType type)
        {
            var model = Engine.Instance != null ? Engine.Instance.Model : null;
            if (model == null || model.PartnerInfo == null || model.PartnerInfo.Hints == null)
            {
                return null;
            }
            return model.PartnerInfo.Hints.FirstOrDefault(hint => hint != null && hint.Type == type);
        }
    }
}
