/*
 * Builds the send-user-data request from shared state rather than constructor arguments. It reads
 * the public id and the last edit timestamp from the engine's model, and the partner id from its
 * persistence fields. It writes these three as attributes, then writes the partner info's question
 * answers as child elements through WriteQuestions.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// The personal-info answers for the user-data server:
    /// &lt;request type="send-user-data" protocol-version="9" client-id=".." public-id=".." partner-id=".."
    /// last-edit-timestamp=""&gt;&lt;entered-answer question-id="" type=""&gt;&lt;answer&gt;..&lt;/answer&gt;&lt;/entered-answer&gt;*&lt;/request&gt;
    /// </summary>
    public class SendUserDataRequest : Request
    {
        public SendUserDataRequest() : base("send-user-data")
        {
        }

        public override void Generate()
        {
            var model = Engine.Instance.Model;
            StartRequest();
            // The attributes are written before WriteQuestions adds child elements, because XML
            // attributes must precede an element's content.
            Writer.WriteAttributeString("public-id", model.PublicId.ToString());
            Writer.WriteAttributeString("partner-id", Engine.Instance.PersistenceFields.PartnerId.ToString());
            Writer.WriteAttributeString("last-edit-timestamp", model.UserDataLastEditTimestamp.ToString());
            Writer.WriteQuestions(model.PartnerInfo.Questions);
            EndRequest();
        }
    }
}
