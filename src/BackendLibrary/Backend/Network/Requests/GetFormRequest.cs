/*
 * Builds the get-form request, which puts the form id and the client's known form version as two
 * attributes on the request element and adds no child content.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    /// <summary>
    /// &lt;request type="get-form" protocol-version="9" client-id=".." form-id="12" version="3"/&gt;
    /// </summary>
    public class GetFormRequest : Request
    {
        private readonly int _formId;
        private readonly long _version;

        public GetFormRequest(int formId, long version) : base("get-form")
        {
            _formId = formId;
            _version = version;
        }

        public override void Generate()
        {
            // Both attributes must come between StartRequest and EndRequest so that they land on
            // the request element itself.
            StartRequest();
            Writer.WriteAttributeString("form-id", _formId.ToString());
            Writer.WriteAttributeString("version", _version.ToString());
            EndRequest();
        }
    }
}
