/*
 * Reads the language prompt and the list of languages, each an id plus its element text, from a
 * get-languages reply.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-languages"&gt;&lt;text-to-ask-language&gt;..&lt;/text-to-ask-language&gt;
    /// &lt;languages&gt;&lt;language id="1"&gt;English&lt;/language&gt;*&lt;/languages&gt;&lt;/response&gt;
    /// </summary>
    public class GetLanguagesResponse : Response
    {
        public List<Language> Languages { get; private set; }
        public string TextToAskLanguage { get; private set; }

        public GetLanguagesResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            TextToAskLanguage = RootElement.GetCData("text-to-ask-language") ?? "";
            Languages = new List<Language>();
            // Languages keep the reply's order; unlike the city and district lists of
            // GetCitiesResponse, nothing sorts them.
            foreach (var language in RootElement.GetElementsList("languages", "language"))
            {
                // The id must be plain digits: id="1" gives Language 1 named English, while a null
                // id would give 0.
                Languages.Add(new Language(Convert.ToInt32(language.GetAttributeValue("id")), language.Value));
            }
        }
    }
}
