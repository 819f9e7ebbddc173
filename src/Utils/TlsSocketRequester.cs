/*
 * Sends an authenticated POST over HTTPS on a worker thread and returns the status code together
 * with a body. Credentials reach the connection through a process-wide default Authenticator. A
 * static lock makes each request set its own credentials and finish before another request can
 * replace them. Connections use TLSSocketFactory, and an optional header adds an account value to
 * the request.
 */
using Java.IO;
using Java.Net;
using Javax.Net.Ssl;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Utils
{
    
    public class TlsSocketRequester
    {
        private static readonly object DefaultAuthenticatorLock = new object();
      

        public static async Task<Tuple<int, string>> SendRequest(string urlString, string username, string password, string header = "")
        {
            return await Task.Run(() =>
            {
                lock (DefaultAuthenticatorLock)
                {
                Authenticator.SetDefault(new MyAuthenticator(username, password));

                SSLContext context = SSLContext.GetInstance("TLSv1.2");
                context.Init(null, null, null);
                TLSSocketFactory sf = new TLSSocketFactory();
                // Create the connection
                var url = new URL(urlString);

                var conn = (HttpsURLConnection)url.OpenConnection();
                conn.SSLSocketFactory = sf;

                conn.DoOutput = true;
                conn.RequestMethod = "POST";

                if (!string.IsNullOrWhiteSpace(header))
                {
                    conn.SetRequestProperty("Stripe-Account", header);
                }

                // Reading ResponseCode is what sends the request and waits for the reply.
                int responseCode = (int)conn.ResponseCode;

                // For example, 404 returns the error stream text, 302 or 204 return an empty
                // string, and only 200 returns the response body.
                if (responseCode > 399 && responseCode < 500)
                {
                    return new Tuple<int, string>(responseCode, ReadFromStream(conn.ErrorStream));
                }

                if (responseCode != 200)
                {
                    return new Tuple<int, string>(responseCode, "");
                }

                return new Tuple<int, string>(responseCode, ReadFromStream(conn.InputStream));
                }
            });
        }

        /// <summary>
        /// Reads the stream one character at a time as UTF-8 until Read returns -1, then closes the
        /// reader, so an empty stream gives an empty string.
        /// </summary>
        private static string ReadFromStream(Stream streamToRead)
        {
            var rd = new BufferedReader(new InputStreamReader(streamToRead, "utf-8"));

            int ch;
            StringBuilder sb = new StringBuilder();

            while ((ch = rd.Read()) != -1)
            {
                sb.Append((char)ch);
            }
            rd.Close();

            return sb.ToString();
        }

        private class MyAuthenticator : Authenticator
        {
            private string _username;
            private string _password;

            public MyAuthenticator(string username,string password)
            {
                _username = username;
                _password = password;
            }

            /// <summary>
            /// The connection queries this when the server asks for credentials, and each call
            /// builds a new char array from the stored password.
            /// </summary>
            protected override PasswordAuthentication PasswordAuthentication
            {
                get
                {
                    return new PasswordAuthentication(_username, _password.ToCharArray());
                }
            }
        }
    }
}
