/*
 * Counts players on Call of Duty servers on the local network: a background task broadcasts a
 * status query every two seconds from a UDP socket bound to port 28960, and Update reads one
 * datagram per listener, skips the socket's own broadcast echo and derives the player count from
 * the reply's line count. The count is kept in a field, so it holds its last value until a real
 * reply arrives.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace BigBrother {
    class CallOfDutyListener
    {
        private List<Listener> _clients;
        private int amountOfPlayers;

        public int AmountOfPlayers { get { return amountOfPlayers; } }

        public CallOfDutyListener()
        {
            amountOfPlayers = 0;
            _clients = new List<Listener>();
            _clients.Add(CreateListener(28960));
        }

        public void Update()
        {
            foreach (Listener client in _clients)
            {
                // Blocks until a datagram arrives and overwrites RemoteEndPoint with its sender,
                // so Update does not return until every listener has received one packet.
                Byte[] receiveBytes = client.Client.Receive(ref client.RemoteEndPoint);
                string receivedData = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);

                // Encoding.ASCII decodes the four 0xFF header bytes as '?', so this matches the
                // socket's own broadcast query, which it also receives.
                if (receivedData == "????getstatus xxx") { continue; }

                Console.WriteLine("Response from " + client.RemoteEndPoint.Address + Environment.NewLine + "Message: " + receivedData);
                // Example: a reply that splits into 5 pieces on '\n' gives 2 players.
                amountOfPlayers = receivedData.Split('\n').Length - 3;

                try
                {
                    IPHostEntry host = Dns.GetHostEntry(client.RemoteEndPoint.Address);
                    Console.WriteLine(host.HostName);
                }
                catch (Exception)
                {
                    // Couln't do nothing about host, do nothing.
                }
            }
        }

        private Listener CreateListener(int port)
        {
            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, port);
            UdpClient newUdpClient = new UdpClient();
            newUdpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            newUdpClient.ExclusiveAddressUse = false;
            newUdpClient.Client.Bind(remoteEndPoint);
            
            Listener listener = new Listener();
            listener.port = port;
            listener.Client = newUdpClient;

            listener.RemoteEndPoint = remoteEndPoint;

            new Task(() => SendGetStatus(listener)).Start();

            return listener;
        }

        async void SendGetStatus(Listener listener)
        {
            while (true)
            {
                await Task.Delay(2000);

                IPEndPoint destinationEndpoint = new IPEndPoint(IPAddress.Broadcast, listener.port);

                Byte[] headerBytes = { 0xFF, 0xFF, 0xFF, 0xFF };
                Byte[] broadcastBytes = headerBytes.Concat(Encoding.ASCII.GetBytes("getstatus xxx")).ToArray();

                listener.Client.Send(broadcastBytes, broadcastBytes.Length, destinationEndpoint);
            }
        }
    }
}
