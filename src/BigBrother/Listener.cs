/*
 * Groups a bound UDP socket, its broadcast port and the last sender's endpoint.
 */
using System.Net;
using System.Net.Sockets;

namespace BigBrother {
    class Listener
    {
        public UdpClient Client;
        public IPEndPoint RemoteEndPoint;
        public int port;
    }
}
