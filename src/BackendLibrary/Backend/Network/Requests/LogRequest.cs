using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class LogRequest : Request
    {
        private readonly Log[] _logs;
        private readonly string _blackbox;
        private readonly string _clientId;

        public LogRequest(Log[] logs, string blackbox = null, string clientId = null) : base("log")
        {
            this._logs = logs;
            this._blackbox = blackbox;
            this._clientId = clientId;
        }

        public override void Generate()
        {
            AbsoluteStartRequest();
            Writer.WriteAttributeString("build", LpBackend.Instance.PlatformConfiguration.BuildVersion.ToString());
            Writer.WriteAttributeString("platform-id", LpBackend.Instance.PlatformConfiguration.PlatformNumber.ToString());
            Writer.WriteAttributeString("timestamp", LpDateTime.DateTimeTotalMillis(LpDateTime.Now).ToString());

            // Если есть что отправлять - записываем
            if (this._logs != null)
            {
                foreach (var log in this._logs)
                {
                    Writer.WriteStartElement("log");
                    try
                    {
                        Writer.WriteAttributeString("timestamp", log.Timestamp.ToString());
                        Writer.WriteAttributeString("level", log.LevelString);
                        Writer.WriteCData(log.Data);
                    }
                    catch (Exception){}
                    Writer.WriteEndElement();
                }
            }

            // Если есть что отправлять - записываем
            if (!String.IsNullOrWhiteSpace(this._blackbox))
            {
                Writer.WriteStartElement("blackbox");
                Writer.WriteAttributeString("version", "8");
                Writer.WriteCData(this._blackbox);
            }
            EndRequest();
        }
    }
}
