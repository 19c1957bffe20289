using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

namespace BigBrother.Tests {
    // Runs inside the bigbrother namespace that stubs/lan made; stubs/codserver answers in the cod namespace with three players.
    public class CallOfDutyListenerTests
    {
        [Fact]
        public void CountsThePlayersOfTheServersReplyButNotItsOwnBroadcast()
        {
            CallOfDutyListener listener = new CallOfDutyListener();

            // The first datagram is its own broadcast, looped back before the server's reply comes.
            listener.Update();
            Assert.Equal(0, listener.AmountOfPlayers);

            Stopwatch watch = Stopwatch.StartNew();
            while (listener.AmountOfPlayers == 0 && watch.ElapsedMilliseconds < 10000)
            {
                listener.Update();
            }
            Assert.Equal(3, listener.AmountOfPlayers);

            // The listener can't be stopped: free port 28960 for the start test while its sender waits 2 s for
            // the next broadcast, which then goes out from a port of its own.
            Listener client = ((List<Listener>)typeof(CallOfDutyListener)
                .GetField("_clients", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener))[0];
            UdpClient bound = client.Client;
            client.Client = new UdpClient();
            bound.Close();
        }
    }
}
