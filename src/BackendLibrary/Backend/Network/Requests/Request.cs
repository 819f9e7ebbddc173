using System;
using System.Text;
using System.Xml;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public abstract class Request
    {
        private const int Alaska = 9;

        public const int ProtocolVersion = Alaska;

        private readonly string _requestType;
        private readonly StringBuilder _outputXml;
        protected readonly XmlWriter Writer;

        protected Request(string requestType)
        {
            this._requestType = requestType;
            this._outputXml = new StringBuilder();
            this.Writer = XmlWriter.Create(_outputXml);
        }

        public string GenerateRequestAndCatchExceptions()
        {
            try
            {
                Generate();
                return _outputXml.ToString().Replace("utf-16","utf-8");
            }
            catch (Exception e)
            {
                if(_requestType != "log")
                    LpLogger.LOG_E("Exception during generating request: " + _requestType, e);
                
                return null;
            }
        }

        public abstract void Generate();

        public void GenerateEmptyRequest()
        {
            StartRequest();
            EndRequest();
        }

        public void GenerateGetRequest(string request)
        {
            _outputXml.Clear();
            _outputXml.Append(request);
        }

        public void GenerateOneAttributeRequest(string attributeName, object attributeValue)
        {
            var avalue = attributeValue == null ? null : attributeValue.ToString();
            if (String.IsNullOrWhiteSpace(attributeName) || String.IsNullOrWhiteSpace(avalue))
            {
                LpLogger.LOG_E("Can't create one-attributed request because attributeName or attributeValue is null or empty");
                return;
            }

            StartRequest();
            Writer.WriteAttributeString(attributeName, attributeValue.ToString());
            EndRequest();
        }

        public void AbsoluteStartRequest()
        {
            Writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            Writer.WriteStartElement("request");
            Writer.WriteAttributeString("type", _requestType);
            Writer.WriteAttributeString("protocol-version", ProtocolVersion.ToString());
        }

        public void StartRequest()
        {
            AbsoluteStartRequest();
            Writer.WriteAttributeString("client-id", Engine.Instance.Model.ClientId ?? "");
        }

        public void EndRequest()
        {
            Writer.WriteEndElement();
            Writer.Close();
            Writer.Dispose();
        }

        public string RequestType { get { return _requestType; } }
    }
}
