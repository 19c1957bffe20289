/*
 * Runs the built program as a separate dotnet process in a fresh temporary folder and collects its
 * standard output through an asynchronous callback. It polls the data.json the program writes
 * until that file reports three Call of Duty players or 30 s pass. It then kills the process and
 * waits for its output to drain. Last, it checks the printed join and count lines and the users
 * and counts in the JSON.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

// The start and the listener's test both bind UDP port 28960, and the Receiver's test captures the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BigBrother.Tests {
    // Runs inside the bigbrother namespace that stubs/lan made.
    public class ProgramTests
    {
        [Fact]
        public void StartReportsTheChickenPcsAndWritesDataJson()
        {
            string folder = Directory.CreateTempSubdirectory("bigbrother").FullName;
            string file = Path.Combine(folder, "data.json");
            StringBuilder output = new StringBuilder();
            // The program is the assembly that holds WatchList, and the test expects data.json to
            // appear in this working directory.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(WatchList).Assembly.Location);
            start.WorkingDirectory = folder;
            start.RedirectStandardOutput = true;
            Process program = Process.Start(start);
            // The handler is attached before BeginOutputReadLine so that no line is missed.
            // Callbacks come on another thread, hence the lock shared with the read at the end.
            program.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
            program.BeginOutputReadLine();

            JObject data = null;
            try
            {
                // Read yields null while the file is missing or half written, so polling
                // continues. After the timeout, data can be null or stale, and the asserts below
                // fail.
                SpinWait.SpinUntil(() => (data = Read(file)) != null && (int)data["CodUsersOnline"] == 3, 30000);
            }
            finally
            {
                Process.GetProcessById(program.Id).Kill();
                program.WaitForExit(); // until its output is read to the end
            }

            string printed;
            lock (output) printed = output.ToString();
            Assert.Contains("User joined: Robin with hostname: CHICKENPC-03.", printed);
            Assert.Contains("User joined: Robin with hostname: CHICKENPC-04.", printed);
            // The printer's hostname lacks the CHICKENPC prefix, so it is never reported.
            Assert.DoesNotContain("PRINTER-05", printed);
            Assert.Contains("2 CHICKENPC's currently online.", printed);
            Assert.Contains("3 players currently slacking.", printed);
            Assert.Equal(3, (int)data["CodUsersOnline"]);
            Assert.Equal(2, (int)data["UsersOnline"]);
            // The order of users in the file isn't fixed, so hostnames are sorted before
            // comparing.
            Assert.Equal(new[] { "CHICKENPC-03", "CHICKENPC-04" }, data["Users"].Select(user => (string)user["Hostname"]).OrderBy(name => name));
            Assert.All(data["Users"], user => Assert.Equal("Robin", (string)user["Name"]));
        }

        private static JObject Read(string file)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(file));
            }
            catch (Exception)
            {
                return null; // not written yet, or being written
            }
        }
    }
}
