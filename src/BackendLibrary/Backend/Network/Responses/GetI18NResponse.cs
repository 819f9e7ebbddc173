/*
 * Collects the server texts into a key-to-text dictionary and wraps it, together with the reply's
 * version number, in a ServerTexts object.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.TextsFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-i18n" version="{long}"&gt;&lt;texts&gt;&lt;text key="BACK"&gt;&lt;![CDATA[Back]]&gt;&lt;/text&gt;*&lt;/texts&gt;&lt;/response&gt;
    /// (keys as I18N reads them; texts used as format strings carry {0}.. placeholders).
    /// </summary>
    public class GetI18NResponse : Response
    {
        public ServerTexts ServerTexts { get; private set; }

        public GetI18NResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            var texts = new Dictionary<string, string>();
            foreach (var text in RootElement.GetElementsList("texts", "text"))
            {
                var key = text.GetAttributeValue("key");
                // Text elements with no key or an empty key are skipped rather than stored under
                // an empty key.
                if (!string.IsNullOrEmpty(key))
                {
                    // The indexer overwrites, so if BACK appears twice the later text wins, where
                    // Add would throw on the duplicate.
                    texts[key] = text.Value;
                }
            }
            ServerTexts = new ServerTexts(Convert.ToInt64(RootElement.GetAttributeValue("version")), texts);
        }
    }
}
