using System.Net;
using System.Net.Sockets;

namespace BigBrother {
    class Listener
    {
        public UdpClient Client;
        public IPEndPoint BroadcastAddress;
        public int port;
    }
}
