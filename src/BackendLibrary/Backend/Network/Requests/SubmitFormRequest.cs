/*
 * Builds the submit-form request in one of two shapes, chosen by the constructor that was used. A
 * form card sends its card id and its entered answers. A plain form sends its id, its version and
 * a fields element holding one entry per answerable field.
 */
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// A filled form: &lt;request type="submit-form" protocol-version="9" client-id=".." form-id="12" version="3"&gt;
    /// &lt;fields&gt;&lt;field id="1" type="text|number|date|time|select|text-block"&gt;&lt;value&gt;text&lt;/value&gt;&lt;/field&gt;* — a select field
    /// carries &lt;answer id="3"&gt;text&lt;/answer&gt;* instead of value&lt;/fields&gt;&lt;/request&gt;.
    /// The answers of a form card: &lt;request type="submit-form" ... form-card-id="{card id}"&gt;&lt;entered-answer .../&gt;*&lt;/request&gt;.
    /// </summary>
    public class SubmitFormRequest : Request
    {
        private readonly Form _form;
        /// <summary>
        /// Each constructor sets only one of _form and _formCard and leaves the other null.
        /// Generate checks _formCard first.
        /// </summary>
        private readonly FormCard _formCard;

        public SubmitFormRequest(Form form) : base("submit-form")
        {
            _form = form;
        }

        public SubmitFormRequest(FormCard formCard) : base("submit-form")
        {
            _formCard = formCard;
        }

        public override void Generate()
        {
            StartRequest();
            // The form-card shape returns early after closing the request, so the fields element
            // is never written for a card.
            if (_formCard != null)
            {
                Writer.WriteAttributeString("form-card-id", _formCard.Id.ToString());
                Writer.WriteQuestions(_formCard.FormQuestions);
                EndRequest();
                return;
            }

            Writer.WriteAttributeString("form-id", _form.Id.ToString());
            Writer.WriteAttributeString("version", _form.Version.ToString());
            Writer.WriteStartElement("fields");
            foreach (var field in _form.Fields)
            {
                // Text blocks carry no answer and are left out entirely, with no field element.
                if (field.Type == ControlType.TextBlock)
                {
                    continue;
                }
                Writer.WriteStartElement("field");
                Writer.WriteAttributeString("id", field.Id.ToString());
                Writer.WriteAttributeString("type", LpBackendUtils.FormControlTypeToString(field.Type));
                if (field.Type == ControlType.Select)
                {
                    // A select field's FormAnswer is read as a list of the chosen answer ids.
                    // Null, or any other type, gives an empty list, and then no answer elements
                    // are written.
                    var ids = field.FormAnswer as List<int> ?? new List<int>();
                    foreach (var id in ids)
                    {
                        // Each chosen id is written even if it has no match. Example: ids [3, 7]
                        // where only answer 3 exists, with text "Yes", gives <answer
                        // id="3">Yes</answer> followed by <answer id="7"> with empty text. The
                        // same happens when Answers is null.
                        var answer = field.Answers != null ? field.Answers.Find(a => a.Id == id) : null;
                        Writer.WriteStartElement("answer");
                        Writer.WriteAttributeString("id", id.ToString());
                        Writer.WriteCData(answer != null && answer.Value != null ? answer.Value : "");
                        Writer.WriteEndElement();
                    }
                }
                else
                {
                    Writer.WriteStartElement("value");
                    // All other field types send the ToString text of FormAnswer, or empty CDATA
                    // when it is null.
                    Writer.WriteCData(field.FormAnswer != null ? field.FormAnswer.ToString() : "");
                    Writer.WriteEndElement();
                }
                // Closes the field element. The line after the loop closes fields, and both must
                // come before EndRequest.
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();
            EndRequest();
        }
    }
}
