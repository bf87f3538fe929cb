/*
 * Runs each example program as a child `dotnet run` process against a StandIn and checks what it
 * prints. Serial examples first call LinkCom7, which starts socat to expose a pseudo-terminal
 * named COM7 in the repository root and forward it to TCP port 5051 on localhost. The test then
 * calls Start, waits for the example's prompt, and calls Finish, which answers with enter lines
 * and returns the output. xUnit creates a fresh instance for every test, so each test gets its own
 * StandIn, and Dispose stops socat and the StandIn afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using Jalrinia.Data;
using Jalrinia.Data.Config;
using Xunit;

namespace Jalrinia.Tests
{
    /// <summary>
    /// Each example that runs here, started the way the README starts it, against the stand-in;
    /// the serial ones through a COM7 link in the repository root.
    /// </summary>
    public class ExampleTests : IDisposable
    {
        /// <summary>
        /// Created along with the test instance and disposed last in Dispose.
        /// </summary>
        private readonly StandIn standIn = new StandIn();
        /// <summary>
        /// Stays null unless LinkCom7 runs, as in the GPIO test, which is why Dispose uses
        /// null-conditional calls.
        /// </summary>
        private Process socat;

        private Proc Start(string project, string arguments = "")
        {
            // With --no-build the example must already be built for Paths.Configuration; any
            // arguments follow the project, such as the host address GPIOOperation takes.
            return new Proc("dotnet", $"run --no-build -c {Paths.Configuration} --project {project} {arguments}");
        }

        private void LinkCom7()
        {
            string link = Path.Combine(Paths.Root, "COM7");
            socat = Process.Start("socat", $"pty,link={link},raw,echo=0 tcp:127.0.0.1:5051");
            // The example opens COM7 as soon as it starts, so the link must exist before Start is
            // called.
            Assert.True(Paths.Eventually(() => File.Exists(link)));
        }

        private static string Finish(Proc example, int enters = 1)
        {
            // The using block disposes the example process even when an assertion below throws.
            using (example)
            {
                // Each empty line answers one enter prompt; the default of one fits examples that
                // wait only for the exit prompt.
                for (int i = 0; i < enters; i++) example.Send("");
                // If the process does not exit in time, the captured output becomes the failure
                // message.
                Assert.True(example.WaitExit(), example.Output);
                return example.Output;
            }
        }

        public void Dispose()
        {
            socat?.Kill();
            // Waiting after Kill lets socat finish before the next test creates its own link.
            socat?.WaitForExit();
            standIn.Dispose();
        }

        [Fact]
        public void ReadTagPrintsTheSelectedTag()
        {
            LinkCom7();
            var example = Start("ReadTag");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            string output = Finish(example);
            var tag = StandIn.Tags[0];
            // Splitting on '\n' makes each Contains below match a whole line rather than a
            // fragment.
            var lines = output.Split('\n');
            // The whole EPC, one word, four words from word 2 (the EPC after CRC and PC), the TID.
            Assert.Contains($"EPC = {tag[0]}", lines);
            // One word is 4 hex digits and four words are 16, so these check prefixes of the full
            // EPC.
            Assert.Contains($"EPC = {tag[0].Substring(0, 4)}", lines);
            Assert.Contains($"EPC = {tag[0].Substring(0, 16)}", lines);
            Assert.Contains($"TID = {tag[1]}", lines);
        }

        [Fact]
        public void CwOnOffSwitchesTheCarrier()
        {
            LinkCom7();
            var example = Start("CWOnOff");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            string output = Finish(example);
            Assert.Contains("CW On success", output);
            Assert.Contains("CW Off success", output);
        }

        [Fact]
        public void WriteTagWritesTheNewEpc()
        {
            LinkCom7();
            var example = Start("WriteTag");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            Assert.Contains("Write success", Finish(example));

            // A separate Reader connects over the network, selects the new EPC and reads it back,
            // which confirms the write reached the tag.
            var reader = new Reader();
            Assert.Equal(0, reader.Connect(new NetworkHandle("127.0.0.1")));
            Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = "0123456789ABCDEF00000001" }));
            Assert.Equal(0, reader.ReadTag(new ReadConfig(), out string epc));
            Assert.Equal("0123456789ABCDEF00000001", epc);
            reader.Disconnect();
        }

        [Fact]
        public void HeartbeatPrintsHeartbeatsUntilEnter()
        {
            LinkCom7();
            var example = Start("Heartbeat");
            Assert.True(example.WaitFor("Heartbeat(Type = 1", 2), example.Output);
            // The first enter stops the heartbeat output and brings up the exit prompt; Finish
            // sends the second enter.
            example.Send("");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            Finish(example);
        }

        [Fact]
        public void GpioOperationPrintsLevelsCountsFramesAndEvents()
        {
            // GPIOOperation takes the host as an argument and talks over the network, so no COM7
            // link is made.
            var example = Start("GPIOOperation", "127.0.0.1");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            // Raising GPI 0 on the StandIn must show up in the example's output as a rising-edge
            // event.
            standIn.Input("gpi 0 high");
            Assert.True(example.WaitFor("GpiEvent(No = 0, Event = RISE)"), example.Output);
            string output = Finish(example);
            Assert.Contains("GpioInfo(No = 1, Value = LOW, Setting = DEFAULT)", output);
            Assert.Equal(2, example.Count("Set gpo success"));
            Assert.Contains("Set gpi success", output);
            Assert.Contains("GPI数量：8，GPO数量：8", output);
            // The frame the example sends and the reply printed after it must be byte-for-byte the
            // same.
            Assert.Contains("\tSend:\tA005FF000000FC", output);
            Assert.Contains("\tReceive:\tA005FF000000FC", output);
        }

        [Fact]
        public void InlayReadPrintsUserMemory()
        {
            LinkCom7();
            var example = Start("InlayRead");
            Assert.True(example.WaitFor("Start success"), example.Output);
            foreach (var tag in StandIn.Tags)
            {
                // Each tag must be reported with an empty Tid and the first 24 hex digits of its
                // third field.
                Assert.True(example.WaitFor($"Epc = {tag[0]}, Tid = , Data = {tag[2].Substring(0, 24)}"), example.Output);
            }
            // The enter stops the reading, and only after that does the exit prompt appear.
            example.Send("");
            Assert.True(example.WaitFor("Press enter to exit."), example.Output);
            Finish(example);
        }
    }
}
