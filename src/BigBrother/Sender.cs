/*
 * Holds only the port passed to its constructor; nothing else.
 */
using System.Net.Sockets;

namespace BigBrother {
    public class Sender {
        private int port;

        public Sender(int port) {
            this.port = port;
        }
    }
}
