/*
 * Reads the outcome of a submitted form: whether it succeeded, the server's long id for the stored
 * form, and a result text that is empty rather than null when absent.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="submit-form" success="true|false" filled-form-id="{long}"&gt;&lt;result-text&gt;..&lt;/result-text&gt;&lt;/response&gt;
    /// </summary>
    public class SubmitFormResponse : Response
    {
        public bool Success { get; private set; }
        public string ResultText { get; private set; }
        public long FilledFormId { get; private set; }

        public SubmitFormResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            Success = Convert.ToBoolean(RootElement.GetAttributeValue("success"));
            // Null filled-form-id text gives 0, because Convert.ToInt64 maps a null string to 0;
            // non-numeric text throws.
            FilledFormId = Convert.ToInt64(RootElement.GetAttributeValue("filled-form-id"));
            ResultText = RootElement.GetCData("result-text") ?? "";
        }
    }
}
