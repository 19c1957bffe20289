/*
 * Checks WatchList.UpdateList: only CHICKENPC hostnames are kept, duplicates count once, and
 * between calls new hosts raise OnUserJoined and vanished hosts raise OnUserLeft. xUnit builds a
 * new instance for each test, so the list and both recordings start empty every time.
 */
using System.Collections.Generic;
using Xunit;

namespace BigBrother.Tests {
    public class WatchListTests
    {
        private WatchList watchList = new WatchList();
        private List<string> joined = new List<string>();
        private List<string> left = new List<string>();

        public WatchListTests()
        {
            // Each event's hostname is recorded in firing order, so the tests can compare whole
            // sequences.
            watchList.OnUserJoined += user => joined.Add(user.Hostname);
            watchList.OnUserLeft += user => left.Add(user.Hostname);
        }

        [Fact]
        public void KeepsOnlyChickenPcHostnames()
        {
            watchList.UpdateList(new List<string> { "CHICKENPC-03", "PRINTER-05" });

            Assert.Equal(1, watchList.Count);
            Assert.Equal(new[] { "CHICKENPC-03" }, joined);
        }

        [Fact]
        public void HostnameGivenTwiceCountsAndJoinsOnce()
        {
            watchList.UpdateList(new List<string> { "CHICKENPC-03", "CHICKENPC-03" });

            Assert.Equal(1, watchList.Count);
            Assert.Equal(new[] { "CHICKENPC-03" }, joined);
        }

        [Fact]
        public void NewHostJoinsGoneHostLeavesStayingHostNeither()
        {
            watchList.UpdateList(new List<string> { "CHICKENPC-03", "CHICKENPC-04" });
            // Joins from the first call are cleared, so only the second call's changes are
            // checked.
            joined.Clear();

            // CHICKENPC-04 stays, CHICKENPC-05 is new and CHICKENPC-03 is gone, giving one join,
            // one leave and a count of 2.
            watchList.UpdateList(new List<string> { "CHICKENPC-04", "CHICKENPC-05" });

            Assert.Equal(new[] { "CHICKENPC-05" }, joined);
            Assert.Equal(new[] { "CHICKENPC-03" }, left);
            Assert.Equal(2, watchList.Count);
        }
    }
}
