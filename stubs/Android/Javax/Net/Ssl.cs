// Stand-in of Javax.Net.Ssl: the TLS context and socket factories the app configures, and the HTTPS connection (real HTTP via HttpClient).
using System.Linq;

namespace Javax.Net.Ssl
{
    public interface IKeyManager : Android.Runtime.IJavaObject { }
    public interface ITrustManager : Android.Runtime.IJavaObject { }

    public class SSLContext : Java.Lang.Object
    {
        SSLContext() { }


        public static SSLContext GetInstance(string protocol) => new SSLContext();

        public void Init(IKeyManager[] km, ITrustManager[] tm, Java.Security.SecureRandom random) { }

        public SSLSocketFactory SocketFactory => new DefaultFactory();

        sealed class DefaultFactory : SSLSocketFactory
        {
            static readonly string[] suites = { "TLS_ECDHE_ECDSA_WITH_AES_128_GCM_SHA256", "TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256", "TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384" };

            public override Java.Net.Socket CreateSocket() => new TlsSocket(null, 0);
            public override Java.Net.Socket CreateSocket(string host, int port) => new TlsSocket(host, port);
            public override Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort) => new TlsSocket(host, port);
            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port) => new TlsSocket(host.HostAddress, port);
            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort) => new TlsSocket(address.HostAddress, port);
            public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose) => new TlsSocket(host, port);
            public override string[] GetDefaultCipherSuites() => (string[])suites.Clone();
            public override string[] GetSupportedCipherSuites() => (string[])suites.Clone();
        }

        sealed class TlsSocket : SSLSocket
        {
            public TlsSocket(string host, int port) { Host = host; Port = port; }
            public string Host { get; }
            public int Port { get; }
        }
    }

    public abstract class SSLSocket : Java.Net.Socket
    {
        string[] enabledProtocols = { "TLSv1.2" };

        public virtual void SetEnabledProtocols(string[] protocols) { enabledProtocols = (string[])protocols.Clone(); }
    }

    public abstract class SSLSocketFactory : SocketFactory
    {
        protected SSLSocketFactory() { }

        public abstract Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose);
        public abstract string[] GetDefaultCipherSuites();
        public abstract string[] GetSupportedCipherSuites();
    }

    public abstract class HttpsURLConnection : Java.Net.HttpURLConnection
    {
        protected HttpsURLConnection(Java.Net.URL url) : base(url) { }

        public SSLSocketFactory SSLSocketFactory { get; set; }

        internal sealed class Connection : HttpsURLConnection
        {
            static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = true }) { Timeout = System.TimeSpan.FromSeconds(60) };

            readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> properties = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
            int status = -1;
            byte[] content;

            public Connection(Java.Net.URL url) : base(url) { }

            public override void SetRequestProperty(string field, string newValue)
            {
                properties.RemoveAll(p => string.Equals(p.Key, field, System.StringComparison.OrdinalIgnoreCase));
                properties.Add(new System.Collections.Generic.KeyValuePair<string, string>(field, newValue));
            }

            System.Net.Http.HttpRequestMessage Request(Java.Net.PasswordAuthentication auth)
            {
                var method = DoOutput && RequestMethod == "GET" ? "POST" : RequestMethod;
                var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(method), Url.uri);
                if (method != "GET" && method != "HEAD")
                    request.Content = new System.Net.Http.ByteArrayContent(new byte[0]);
                foreach (var p in properties)
                {
                    if (!request.Headers.TryAddWithoutValidation(p.Key, p.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(p.Key);
                        request.Content.Headers.TryAddWithoutValidation(p.Key, p.Value);
                    }
                }
                if (request.Content != null && request.Content.Headers.ContentType == null)
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                if (auth != null)
                {
                    var token = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(auth.UserName + ":" + new string(auth.GetPassword() ?? new char[0])));
                    request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", token);
                }
                return request;
            }

            void Connect()
            {
                if (status >= 0)
                    return;
                try
                {
                    var response = client.Send(Request(null));
                    // As Java does: credentials go out only when the server asks for them.
                    if ((int)response.StatusCode == 401)
                    {
                        var auth = Java.Net.Authenticator.RequestPasswordAuthentication();
                        if (auth != null)
                            response = client.Send(Request(auth));
                    }
                    status = (int)response.StatusCode;
                    using (var stream = response.Content.ReadAsStream())
                    using (var copy = new System.IO.MemoryStream())
                    {
                        stream.CopyTo(copy);
                        content = copy.ToArray();
                    }
                }
                catch (System.Net.Http.HttpRequestException e)
                {
                    throw new Java.Net.ConnectException("Failed to connect to " + Url.uri.Host + ": " + e.Message);
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                    throw new Java.Net.SocketTimeoutException("timeout");
                }
            }

            public override Java.Net.HttpStatus ResponseCode
            {
                get
                {
                    Connect();
                    return (Java.Net.HttpStatus)status;
                }
            }

            public override System.IO.Stream InputStream
            {
                get
                {
                    Connect();
                    if (status >= 400)
                        throw new Java.IO.FileNotFoundException(Url.ToString());
                    return new System.IO.MemoryStream(content, false);
                }
            }

            public override System.IO.Stream ErrorStream
            {
                get
                {
                    if (status < 400)
                        return null;
                    return new System.IO.MemoryStream(content, false);
                }
            }

            public override void Disconnect() { }
        }
    }
}
