using System;
using System.Linq;
using Xunit;

namespace BigBrother.Tests {
    // Runs inside the bigbrother namespace that stubs/lan made, with its three permanent neighbours.
    public class ArpTests
    {
        [Fact]
        public void GetArpTableReturnsTheNeighbours()
        {
            string[] entries = Arp.GetArpTable()
                .Select(entry => entry.IpAddress + " " + BitConverter.ToString(entry.MacAddress))
                .ToArray();

            Assert.Contains("10.99.0.3 02-00-00-00-00-03", entries);
            Assert.Contains("10.99.0.4 02-00-00-00-00-04", entries);
            Assert.Contains("10.99.0.5 02-00-00-00-00-05", entries);
        }
    }
}
