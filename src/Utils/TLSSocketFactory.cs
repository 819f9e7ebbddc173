/*
 * Builds sockets from a TLSv1.2 SSL context and enables both TLSv1.1 and TLSv1.2 on each one
 * before returning it. Every CreateSocket overload delegates to the inner factory and then passes
 * the result through enableTLSOnSocket. The cipher suite queries are forwarded unchanged. The
 * constructor creates the inner factory once, and all sockets reuse it.
 */
using Java.Net;
using Javax.Net;
using Javax.Net.Ssl;
using System;

namespace Utils
{
    public class TLSSocketFactory : SSLSocketFactory
    {
        private SSLSocketFactory internalSSLSocketFactory;

        public TLSSocketFactory() : base()
        {
            SSLContext context = SSLContext.GetInstance("TLSv1.2");
            // Null key managers, trust managers and random source make the context use the
            // platform default for each.
            context.Init(null, null, null);
            internalSSLSocketFactory = context.SocketFactory;
        }

        public override Socket CreateSocket()
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket());
        }

        public override Socket CreateSocket(String host, Int32 port)
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port));
        }

        public override Socket CreateSocket(String host, Int32 port, InetAddress localHost, Int32 localPort)
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port, localHost, localPort));
        }

        public override Socket CreateSocket(InetAddress host, Int32 port)
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port));
        }

        public override Socket CreateSocket(InetAddress address, Int32 port, InetAddress localAddress, Int32 localPort)
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket(address, port, localAddress, localPort));
        }

        /// <summary>
        /// Layers TLS over an existing connected socket, and autoClose decides whether closing the
        /// new socket also closes s.
        /// </summary>
        public override Socket CreateSocket(Socket s, String host, Int32 port, Boolean autoClose)
        {
            return enableTLSOnSocket(internalSSLSocketFactory.CreateSocket(s, host, port, autoClose));
        }

        public override String[] GetDefaultCipherSuites()
        {
            return internalSSLSocketFactory.GetDefaultCipherSuites();
        }

        public override String[] GetSupportedCipherSuites()
        {
            return internalSSLSocketFactory.GetSupportedCipherSuites();
        }

        private Socket enableTLSOnSocket(Socket socket)
        {
            // Null or non-SSL sockets come back untouched, and only SSL sockets have their enabled
            // protocol list replaced.
            if (socket != null && (socket is SSLSocket))
            {
                ((SSLSocket)socket).SetEnabledProtocols(new[] { "TLSv1.1", "TLSv1.2" });
            }
            return socket;
        }
    }
}
