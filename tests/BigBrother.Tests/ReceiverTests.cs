/*
 * Starts a Receiver on a free local port and sends it two datagrams from a second UdpClient. It
 * checks that the Receiver wrote each one to the console on its own line, in the order they were
 * sent.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace BigBrother.Tests {
    public class ReceiverTests
    {
        [Fact]
        public void PrintsEachDatagramInOrder()
        {
            int port;
            // Binding port 0 makes the system pick a free port, which is released again for the
            // Receiver to bind.
            using (UdpClient probe = new UdpClient(0))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured before the Receiver exists, and the finally block
            // restores it for later tests.
            Console.SetOut(output);
            try
            {
                new Receiver(port);
                using (UdpClient sender = new UdpClient())
                {
                    foreach (string message in new[] { "first", "second" })
                    {
                        sender.Send(Encoding.ASCII.GetBytes(message), message.Length, "127.0.0.1", port);
                    }
                    // Waits at most 5 s; the assert still runs if "second" never arrives.
                    SpinWait.SpinUntil(() => output.ToString().Contains("second"), 5000);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, output.ToString());
        }
    }
}
