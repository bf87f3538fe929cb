/*
 * Exercises Reader's rules and failure paths against three kinds of counterpart: no device at all,
 * a StandIn that the network handle reaches on the loopback address, and a ScriptedHandle. A
 * ScriptedHandle maps each sent frame, keyed on its byte 4, to the chunks it answers with. The
 * checks cover refusals before anything is sent, device error codes passed straight through,
 * guards between automated inventories, trigger failure events, frame reassembly, the HIDP_CAPS
 * layout and timeouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Jalrinia.Data;
using Jalrinia.Data.Config;
using Xunit;

namespace Jalrinia.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void RefusesCommandsWhileDisconnected()
        {
            var reader = new Reader();
            // The reader has never connected, so every command returns DISCONNECTED rather than
            // trying to send.
            Assert.Equal(ErrorCode.DISCONNECTED, reader.GetVersion(out _));
            Assert.Equal(ErrorCode.DISCONNECTED, reader.StartSearchTag(new SearchConfig()));
        }

        [Fact]
        public void ReportsARefusedConnection()
        {
            var reader = new Reader();
            // With no StandIn running, the network connect returns CONNECT_ERROR and the reader
            // stays disconnected.
            Assert.Equal(ErrorCode.CONNECT_ERROR, reader.Connect(new NetworkHandle("127.0.0.1")));
            Assert.False(reader.IsConnected);

            // The transport opens but the device answers CONNECT with state 1 and code 1101.
            var handle = new ScriptedHandle(sent => new[] { ScriptedHandle.Reply(0x00, new byte[] { 0x04, 0x4D }, 1) });
            // Connect returns the device's own code instead of a generic error, and the failed
            // answer leaves IsConnected false.
            Assert.Equal(1101, reader.Connect(handle));
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public void ChecksParametersBeforeSending()
        {
            // This reader is never connected, yet each call below returns PARAM_ERROR or
            // NOT_SUPPORT rather than DISCONNECTED, so these checks run before the connection
            // check.
            var reader = new Reader();
            // Each write differs from a valid call in one field: a four- or nine-character
            // password, a missing password, or a WordLength that disagrees with Data.
            Assert.Equal(ErrorCode.PARAM_ERROR, reader.WriteTag(new WriteConfig { Password = "0000", Data = "0123456789ABCDEF01234567" }));
            Assert.Equal(ErrorCode.PARAM_ERROR, reader.WriteTagAdvance(new WriteConfig { Data = "0123" }, out _));
            Assert.Equal(ErrorCode.PARAM_ERROR, reader.WriteTagBlock(new WriteConfig { Password = "000000000", Data = "0123456789ABCDEF01234567" }, out _));
            Assert.Equal(ErrorCode.PARAM_ERROR, reader.WriteTagForce(new WriteConfig { WordLength = 2, Data = "0123" }, out _));
            Assert.Equal(ErrorCode.PARAM_ERROR, reader.SetBaud(9600));
            // GPI_2 and GPO_6 are refused as unsupported rather than as bad parameters.
            Assert.Equal(ErrorCode.NOT_SUPPORT, reader.StartTriggerInventory(new TriggerInventoryConfig { Gpi = GPI.GPI_2 }));
            Assert.Equal(ErrorCode.NOT_SUPPORT, reader.SetGpo(GPO.GPO_6, Level.HIGH));
            Assert.Equal(ErrorCode.NOT_SUPPORT, reader.SetGpi(GPI.GPI_2, GpiSetting.BOTH_EDGE_REPORT));
        }

        [Fact]
        public void PassesTheDevicesErrorCodeThrough()
        {
            using (var standIn = new StandIn())
            {
                var reader = new Reader();
                Assert.Equal(0, reader.Connect(new NetworkHandle("127.0.0.1")));
                Assert.Equal(0, reader.SetSelectMode(Select.SELECT_ASSERTED));
                // The select mode and selection must be set before the read for the StandIn to
                // answer with the tag's error.
                Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = StandIn.Tags[2][0] }));
                // The reader passes 1211 back from the device unchanged and leaves the output
                // null.
                Assert.Equal(1211, reader.ReadTag(new ReadConfig { Password = "11111111" }, out string data));
                Assert.Null(data);
                Assert.Equal(0, reader.Disconnect());
            }
        }

        [Fact]
        public void GuardsTheAutomatedInventories()
        {
            using (var standIn = new StandIn())
            {
                var reader = new Reader();
                var rounds = 0;
                // The raw-frame callback counts frames whose byte 4 is START_CUSTOM_INVENTORY, and
                // Interlocked keeps the count exact if frames arrive off the test thread.
                reader.SetOriginalDataCallback(f => { if (f[4] == (byte)Cmd.START_CUSTOM_INVENTORY) Interlocked.Increment(ref rounds); }, _ => { });
                Assert.Equal(0, reader.Connect(new NetworkHandle("127.0.0.1")));
                Assert.Equal(0, reader.SetAntConfig(new AntConfig { AntId = 0, Power = 2500, DwellTime = 100, Enable = true }));
                Assert.Equal(0, reader.StartWeakTagInventory(2500, 10));
                // Only one automated inventory may run at a time, so the multi-tag start is
                // refused with CONFLICT while the weak-tag one runs.
                Assert.Equal(ErrorCode.CONFLICT, reader.StartMultiTagInventory(2500, 10));
                // The refused start leaves the running one going.
                var before = rounds;
                // Two further rounds after the refusal show that the weak-tag inventory is still
                // sending.
                Assert.True(Paths.Eventually(() => rounds >= before + 2));

                // A disconnect ends the running one, so after a reconnect another one starts.
                Assert.Equal(0, reader.Disconnect());
                // IsReading is already false straight after Disconnect, with no stop call needed.
                Assert.False(reader.IsReading);
                Assert.Equal(0, reader.Connect(new NetworkHandle("127.0.0.1")));
                Assert.Equal(0, reader.StartMultiTagInventory(2500, 10));
                Assert.Equal(0, reader.StopMultiTagInventory());

                Assert.Equal(0, reader.SetAntConfig(new AntConfig { AntId = 0, Enable = false }));
                // After antenna 0 is disabled, the fast inventory refuses with ANT_EMPTY and no
                // reading starts.
                Assert.Equal(ErrorCode.ANT_EMPTY, reader.StartFastInventory(2500, 10));
                Assert.False(reader.IsReading);
                Assert.Equal(0, reader.Disconnect());
            }
        }

        [Fact]
        public void ReportsAFailedTriggerInventoryAsATriggerEvent()
        {
            // After the start's reply, the device reports input 2 (GPI_1) failing with code 1025.
            var handle = new ScriptedHandle(sent => sent[4] == (byte)Cmd.START_TRIGGER_INVENTORY
                ? new[] { ScriptedHandle.Reply(sent[4], new byte[] { 0 }), ScriptedHandle.Reply((byte)Cmd.TRIGGER_INVENTORY, new byte[] { 2, 0, 0, 0x04, 0x01 }, 1) }
                : new[] { ScriptedHandle.Reply(sent[4], new byte[] { 0 }) });
            var reader = new Reader();
            var events = new List<TriggerEventCallbackEventArgs>();
            reader.TriggerEventCallback += (s, e) => events.Add(e);
            Assert.Equal(0, reader.Connect(handle));
            Assert.Equal(0, reader.StartTriggerInventory(new TriggerInventoryConfig { Gpi = GPI.GPI_1 }));
            // Exactly one event arrives, so the start's own reply raised none and only the failure
            // report did.
            var args = Assert.Single(events);
            Assert.Equal((GPI.GPI_1, false, 1025), (args.Gpi, args.State, args.Code));
        }

        [Fact]
        public void JoinsSplitFramesAndSkipsABadCheckByte()
        {
            var good = ScriptedHandle.Reply(0x02, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
            var bad = (byte[])good.Clone();
            // The altered copy is sent first, then the good frame split after its fourth byte
            // across two chunks; GetVersion succeeds only if the reader drops the altered frame
            // and joins the two pieces.
            bad[5] = 9;
            // The reply to command 0x00, the connect, arrives one byte per chunk, so reassembly is
            // tested during Connect as well.
            var handle = new ScriptedHandle(sent => sent[4] == 0x00
                ? ScriptedHandle.Reply(0x00, new byte[] { 0 }).Select(b => new[] { b })
                : new[] { bad.Concat(good.Take(4)).ToArray(), good.Skip(4).ToArray() });
            var reader = new Reader();
            Assert.Equal(0, reader.Connect(handle));
            Assert.Equal(0, reader.GetVersion(out VersionInfo version));
            // The nine payload bytes appear in order as the firmware, hardware and software
            // versions, three numbers each.
            Assert.Equal("VersionInfo(FirmwareVersion = 1.2.3, HardwareVersion = 4.5.6, SoftwareVersion = 7.8.9)", version.ToString());
        }

        [Fact]
        public void LaysOutTheHidCapsAsHidPGetCapsWritesThem()
        {
            // 64 bytes: two usages and three report lengths, 17 reserved words, then ten counts from byte 44.
            Assert.Equal(64, Marshal.SizeOf<HIDP_CAPS>());
            Assert.Equal(44, (int)Marshal.OffsetOf<HIDP_CAPS>(nameof(HIDP_CAPS.NumberLinkCollectionNodes)));
        }

        [Fact]
        public void TimesOutWhenNoReplyComes()
        {
            // Only the connect is answered, and every other command gets no chunks at all.
            var handle = new ScriptedHandle(sent => sent[4] == 0x00 ? new[] { ScriptedHandle.Reply(0x00, new byte[] { 0 }) } : new byte[0][]);
            // Timeout is set before Connect so the unanswered GetVersion gives up quickly.
            var reader = new Reader { Timeout = 200 };
            Assert.Equal(0, reader.Connect(handle));
            Assert.Equal(ErrorCode.TIMEOUT, reader.GetVersion(out VersionInfo version));
            // On timeout the output is left null rather than partly filled.
            Assert.Null(version);
        }
    }
}
