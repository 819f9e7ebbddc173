/*
 * Builds the XML body that registers a new client in the partner's system. It takes phone, name
 * and surname from the constructor, and an optional email from the model's questionnaire.
 */
namespace BackendLibrary.Backend.ExternalIntegration.RegisterNewClient
{
    using System.Linq;
    using EngineFolder;
    using ModelFolder.Questions;
    using Network.Requests;

    /// <summary>
    /// &lt;request type="register-new-client" protocol-version="9" client-id=".." public-id=".."&gt;&lt;phone&gt;..&lt;/phone&gt;
    /// &lt;name&gt;..&lt;/name&gt;&lt;surname&gt;..&lt;/surname&gt;&lt;email&gt;..&lt;/email&gt;?&lt;/request&gt;
    /// </summary>
    internal class RegisterNewClientRequest : Request
    {
        private readonly string _phone;
        private readonly string _name;
        private readonly string _surname;

        public RegisterNewClientRequest(string phone, string name, string surname) : base("register-new-client")
        {
            _phone = phone;
            _name = name;
            _surname = surname;
        }

        public override void Generate()
        {
            var model = Engine.Instance.Model;
            StartRequest();
            // Written right after the root element opens, before any child element.
            Writer.WriteAttributeString("public-id", model.PublicId.ToString());
            WriteCDataElement("phone", _phone);
            WriteCDataElement("name", _name);
            WriteCDataElement("surname", _surname);
            // Takes the first email question that has an answer. Without partner info or
            // questions, the email element is left out.
            var emailQuestion = model.PartnerInfo != null && model.PartnerInfo.Questions != null
                ? model.PartnerInfo.Questions.FirstOrDefault(question => question.Type == QuestionType.EditEmail && question.EnteredAnswer != null)
                : null;
            if (emailQuestion != null)
            {
                WriteCDataElement("email", emailQuestion.EnteredAnswer.ToString());
            }
            EndRequest();
        }

        private void WriteCDataElement(string name, string value)
        {
            Writer.WriteStartElement(name);
            // A null value produces an empty element rather than a missing one.
            Writer.WriteCData(value ?? "");
            Writer.WriteEndElement();
        }
    }
}
