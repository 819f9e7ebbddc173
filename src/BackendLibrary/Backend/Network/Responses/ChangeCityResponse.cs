/*
 * Reads the client element of a change-city reply, keeping its id as text and its public id as a
 * number.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="change-city"&gt;&lt;client id="{client id}" public-id="{int}"/&gt;&lt;/response&gt;: the client of the
    /// chosen city.
    /// </summary>
    public class ChangeCityResponse : Response
    {
        public int PublicId { get; private set; }
        public string ClientId { get; private set; }

        public ChangeCityResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // The client element is used without a null check, so every reply handled here must
            // contain it.
            var client = RootElement.GetElement("client");
            ClientId = client.GetAttributeValue("id");
            PublicId = Convert.ToInt32(client.GetAttributeValue("public-id"));
        }
    }
}
