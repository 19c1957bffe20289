/*
 * Prints every datagram arriving on the given port as ASCII text: the constructor binds the port
 * and starts an asynchronous receive, and each completion callback prints the message and starts
 * the next receive, so listening continues without a loop.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace BigBrother {
    public class Receiver
    {
        private UdpClient udp;
        private int port;

        public Receiver(int port)
        {
            this.port = port;
            udp = new UdpClient(this.port);
            StartListening();
        }

        private void StartListening()
        {
            udp.BeginReceive(Receive, new object());
        }

        private void Receive(IAsyncResult ar)
        {
            IPEndPoint ip = new IPEndPoint(IPAddress.Any, port);
            byte[] bytes = udp.EndReceive(ar, ref ip);
            string message = Encoding.ASCII.GetString(bytes);
            Console.WriteLine(message);

            StartListening();
        }
    }
}
