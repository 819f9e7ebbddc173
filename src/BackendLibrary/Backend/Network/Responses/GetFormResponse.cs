using BackendLibrary.Backend.ModelFolder.Forms;
using BackendLibrary.Backend.Network.ResponseParser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetFormResponse : Response
    {
        public Form form;
        public GetFormResponse(string response) : base(response)
        {
        }

        public override void Parse()
        {
            form = new Form();
            form.Id = int.Parse(RootElement.GetAttributeValue("form-id"));
            form.Version = Convert.ToInt64(RootElement.GetAttributeValue("version"));

            form.Header = RootElement.GetCData("header");
            form.FormProcessingText = RootElement.GetCData("form-processing-text");
            form.SubmitButton = RootElement.GetCData("submit-button");

            List<Field> fields = new List<Field>();

            foreach (var field in RootElement.GetElementsList("fields", "field"))
            {
                Field fieldModel = new Field();
                fieldModel.Id = int.Parse(field.GetAttributeValue("id"));
                fieldModel.Priority = int.Parse(field.GetAttributeValue("priority"));
                fieldModel.Required = bool.Parse(field.GetAttributeValue("required"));
                fieldModel.Type = LpBackendUtils.FormStringToControlType(field.GetAttributeValue("type"));
                fieldModel.Title = field.GetCData("value-to-show");
                fieldModel.Subtype = field.Contains("control-type") ? LpBackendUtils.FormStringToControlSubtype(field.GetCData("control-type")) : ControlSubtype.Default;

                fieldModel.LinkedQuestionId = field.Attribute("linked-question-id") != null ? int.Parse(field.GetAttributeValue("linked-question-id")) : -1;

                if (field.Contains("answers"))
                {
                    List<Answer> answers = new List<Answer>();
                    foreach (var answer in field.GetElementsList("answers", "answer"))
                    {
                        Answer ansModel = new Answer();

                        ansModel.Id = int.Parse(answer.GetAttributeValue("id"));
                        ansModel.Priority = int.Parse(answer.GetAttributeValue("priority"));
                        ansModel.Value = answer.Value;

                        answers.Add(ansModel);
                    }
                    fieldModel.Answers = answers;
                }

                fields.Add(fieldModel);
            }

            form.Fields = fields;

        }
    }
}
