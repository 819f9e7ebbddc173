// Stand-in of Javax.Net.SocketFactory.
namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object
    {
        protected SocketFactory() { }

        public virtual Java.Net.Socket CreateSocket() => throw new Java.Net.SocketException("Unconnected sockets not implemented");
        public abstract Java.Net.Socket CreateSocket(string host, int port);
        public abstract Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort);
        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port);
        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort);
    }
}
