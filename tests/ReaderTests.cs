/*
 * Exercises the Reader API one feature per test against StandIn over TCP, using the reader, handle
 * and standIn that the ReaderTest base provides. Most tests set a value, read it back and require
 * every call to return 0, comparing the result field by field, as a tuple or through ToString.
 * Asynchronous results arrive through callback events on other threads, so they are gathered in
 * concurrent collections while Paths.Eventually polls until the expected ones are present.
 * SetOriginalDataCallback exposes the raw frames sent and received, and several tests inspect
 * those frames by byte offset, where byte 4 holds the command code.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Jalrinia.Data;
using Jalrinia.Data.Config;
using Jalrinia.Util;
using Xunit;

namespace Jalrinia.Tests
{
    /// <summary>
    /// One test a job of the SDK, driven over TCP against the stand-in.
    /// </summary>
    public class ReaderTests : ReaderTest
    {
        /// <summary>
        /// The EPC of every StandIn tag, in StandIn.Tags order; tests use it both to wait for all
        /// tags and to pick a tag by index.
        /// </summary>
        private static readonly List<string> Epcs = StandIn.Tags.Select(t => t[0]).ToList();

        [Fact]
        public void ConnectsOverTcpWithTheSecondPortAndStopsARunningInventoryBeforeDisconnecting()
        {
            Assert.True(reader.IsConnected);
            Assert.False(handle.IsS100);
            var sent = new ConcurrentQueue<byte[]>();
            // Only sent frames are recorded here; received frames go to a handler that discards
            // them.
            reader.SetOriginalDataCallback(sent.Enqueue, _ => { });
            Assert.Equal(0, reader.StartInventory());
            // Disconnect is called while an inventory is running, so it must send STOP_INVENTORY
            // by itself; the sent frames are then exactly a start followed by a stop.
            Assert.Equal(0, reader.Disconnect());
            Assert.False(reader.IsConnected);
            Assert.Equal(new byte[] { (byte)Cmd.START_INVENTORY, (byte)Cmd.STOP_INVENTORY }, sent.Select(f => f[4]));
        }

        [Fact]
        public void ReportsTheDeviceIdentity()
        {
            // Conf holds strings, so the numeric fields are parsed with int.Parse before they are
            // compared.
            var conf = StandIn.Conf;
            Assert.Equal(0, reader.GetVersion(out VersionInfo version));
            Assert.Equal(conf["firmware"], version.FirmwareVersion);
            Assert.Equal(conf["hardware"], version.HardwareVersion);
            Assert.Equal(conf["software"], version.SoftwareVersion);

            Assert.Equal(0, reader.GetHardwareInfo(out HardwareInfo hardware));
            Assert.Equal(int.Parse(conf["pcba"]), hardware.Pcba);
            Assert.Equal(ChipType.TYPE_E710, hardware.Type);
            // The hardware ID is checked against a fixed literal rather than a Conf entry.
            Assert.Equal("210600347", hardware.HardwareId);
            Assert.Equal(int.Parse(conf["maxPower"]), hardware.MaxPower);

            Assert.Equal(0, reader.GetProductInfo(out ProductInfo product));
            Assert.Equal(ProductType.READER, product.ProductType);
            Assert.Equal(int.Parse(conf["serialNo"]), product.SerialNo);
            Assert.Equal(conf["model"], product.Model);
        }

        [Fact]
        public void SetsThenGetsAnAntennaConfig()
        {
            Assert.Equal(0, reader.SetAntConfig(new AntConfig { AntId = 1, Power = 2000, DwellTime = 500, Cycles = 3, Enable = true }));
            Assert.Equal(0, reader.GetAntConfig(1, out AntConfig config));
            // Comparing ToString output checks all five antenna fields in one assertion.
            Assert.Equal("AntConfig(AntId = 1, Power = 2000, DwellTime = 500, Cycles = 3, Enable = True)", config.ToString());
        }

        [Fact]
        public void SetsThenGetsTheInventoryParameters()
        {
            Assert.Equal(0, reader.SetQ(new QValue { Type = QType.STATIC, Init = 4, Max = 8, Min = 2 }));
            Assert.Equal(0, reader.GetQ(out QValue q));
            Assert.Equal((QType.STATIC, 4, 8, 2), (q.Type, q.Init, q.Max, q.Min));

            Assert.Equal(0, reader.SetQuery(new Query { Session = Session.S2, Target = Target.B }));
            Assert.Equal(0, reader.GetQuery(out Query query));
            Assert.Equal((Session.S2, Target.B), (query.Session, query.Target));

            Assert.Equal(0, reader.SetFastId(true));
            Assert.Equal(0, reader.GetFastId(out bool fastId));
            Assert.True(fastId);
            // SetTagConfig(false, true) overrides the fast-ID value just set, so fast ID now reads
            // false; SetFastId and SetTagConfig therefore act on the same setting.
            Assert.Equal(0, reader.SetTagConfig(false, true));
            Assert.Equal(0, reader.GetTagConfig(out fastId, out bool focus));
            Assert.False(fastId);
            Assert.True(focus);

            Assert.Equal(0, reader.SetDynamicQ(new DynamicQConfig { MinCycle = 1, MaxCycle = 4, MinCount = 2, MaxCount = 9 }));
            Assert.Equal(0, reader.GetDynamicQ(out DynamicQConfig dynamicQ));
            Assert.Equal((1, 4, 2, 9), (dynamicQ.MinCycle, dynamicQ.MaxCycle, dynamicQ.MinCount, dynamicQ.MaxCount));

            Assert.Equal(0, reader.SetRssiFilter(true, -65.5f));
            Assert.Equal(0, reader.GetRssiFilter(out bool enable, out float rssi));
            Assert.True(enable);
            // The float is compared exactly, so -65.5 must survive the round trip unchanged.
            Assert.Equal(-65.5f, rssi);

            // Only the return code is checked for low power.
            Assert.Equal(0, reader.SetLowPower(true));
        }

        [Fact]
        public void DrivesTheRadio()
        {
            Assert.Equal(0, reader.SetRegion(Region.FREQ_FCC));
            Assert.Equal(0, reader.GetRegion(out Region region));
            Assert.Equal(Region.FREQ_FCC, region);
            // The region given in Frequency (ETSI) differs from the one set above (FCC), and
            // GetFrequency must return the one from Frequency.
            Assert.Equal(0, reader.SetFrequency(new Frequency { Region = Region.FREQ_ETSI, Fhss = 1, FreqSpace = 2, FreqCount = 4 }));
            Assert.Equal(0, reader.GetFrequency(out Frequency frequency));
            Assert.Equal("Frequency(Region = FREQ_ETSI, Fhss = 1, FreqSpace = 2, FreqCount = 4)", frequency.ToString());

            Assert.Equal(0, reader.SetRFMode(RFMode.MODE_102));
            Assert.Equal(0, reader.GetRFMode(out RFMode mode));
            Assert.Equal(RFMode.MODE_102, mode);
            // This overload also reports the chip, which for the StandIn is E710.
            Assert.Equal(0, reader.GetRFMode(out ChipType chip, out mode));
            Assert.Equal((ChipType.TYPE_E710, RFMode.MODE_102), (chip, mode));

            Assert.Equal(0, reader.PrbsOn(2000, 921375));
            Assert.Equal(0, reader.PrbsOff());

            Assert.Equal(0, reader.GetReturnLoss(new CarrierWave { Ant = 0, Power = 2000, Frequency = 915000 }, out ReturnLoss loss));
            // VSWR and loss are compared to three decimal places.
            Assert.Equal(1.15f, loss.VSWR, 3);
            Assert.Equal(23.1f, loss.Loss, 3);
        }

        [Fact]
        public void SetsThenGetsTheModuleSettings()
        {
            Assert.Equal(0, reader.SetModuleInfo(new ModuleInfo { Type = ModuleSettingType.TYPE_LED_SWITCHER, Option = 1 }));
            Assert.Equal(0, reader.GetModuleInfo(ModuleSettingType.TYPE_LED_SWITCHER, out ModuleInfo info));
            Assert.Equal(1, info.Option);

            // The write power goes out scaled by 100 and comes back as sent.
            Assert.Equal(0, reader.SetWritePower(30));
            Assert.Equal(0, reader.GetWritePower(out int power));
            // With scaling by 100, SetWritePower(30) reads back as 3000.
            Assert.Equal(3000, power);

            Assert.Equal(0, reader.SetBaud(460800));
            Assert.Equal(0, reader.GetModuleInfo(ModuleSettingType.TYPE_BAUD, out info));
            // After SetBaud(460800), the module setting reads back as option 2, while GetBaud
            // returns the rate itself.
            Assert.Equal(2, info.Option);
            Assert.Equal(0, reader.GetBaud(out int baud));
            Assert.Equal(460800, baud);

            Assert.Equal(0, reader.SetDutyCycle(50));
            Assert.Equal(0, reader.GetDutyCycle(out int percent));
            Assert.Equal(50, percent);

            // Only the return code is checked for Reset.
            Assert.Equal(0, reader.Reset());
        }

        [Fact]
        public void ReportsHeartbeatsOnceEnabled()
        {
            var beats = new ConcurrentQueue<HeartbeatCallbackEventArgs>();
            // The handler is attached before heartbeats are enabled so that the first beats are
            // not missed.
            reader.HeartbeatCallback += (s, e) => beats.Enqueue(e);
            // The test expects Data 200 and Option 1 to switch heartbeats on, and GetModuleInfo
            // below returns both values.
            Assert.Equal(0, reader.SetModuleInfo(new ModuleInfo { Type = ModuleSettingType.TYPE_HEARTBEAT, Data = 200, Option = 1 }));
            // At least two beats must arrive, and the first must have Type 1.
            Assert.True(Paths.Eventually(() => beats.Count >= 2));
            Assert.Equal(1, beats.First().Type);

            Assert.Equal(0, reader.GetModuleInfo(ModuleSettingType.TYPE_HEARTBEAT, out ModuleInfo info));
            Assert.Equal((200, 1), (info.Data, info.Option));
            Assert.Equal(0, reader.SendHeartbeatEx());
        }

        [Fact]
        public void InventoriesTheTagsInTheField()
        {
            var seen = new ConcurrentDictionary<string, InventoryCallbackEventArgs>();
            // Keying by EPC keeps only the latest report for each tag, so the RSSI check below
            // uses the last read of tag 0.
            reader.InventoryCallback += (s, e) => seen[e.Epc] = e;
            Assert.Equal(0, reader.StartInventory());
            Assert.True(reader.IsReading);
            // The wait ends only once every StandIn EPC has been reported at least once.
            Assert.True(Paths.Eventually(() => Epcs.All(seen.ContainsKey)));
            Assert.Equal(0, reader.StopInventory());
            Assert.False(reader.IsReading);
            Assert.Equal(-70f, seen[Epcs[0]].Rssi);
        }

        [Fact]
        public void CustomInventoryReportsTagsAndAutomatedOnesStartAsTheirTypeSays()
        {
            var seen = new ConcurrentQueue<InventoryCallbackEventArgs>();
            reader.InventoryCallback += (s, e) => seen.Enqueue(e);

            Assert.Equal(0, reader.StartCustomInventory(new CustomInventoryConfig
            {
                AntId = 0, Session = Session.S1, Target = Target.A, RfMode = RFMode.MODE_1, QInit = 5, QMax = 9, Frequency = 920625
            }));
            // This counts reports, not distinct tags, so repeated reads of one tag also count
            // toward the total.
            Assert.True(Paths.Eventually(() => seen.Count >= Epcs.Count));
            // Every report must carry the frequency the custom inventory was started with.
            Assert.All(seen, e => Assert.Equal(920625, e.Frequency));
            Assert.Equal(0, reader.StopCustomInventory());
            Assert.False(reader.IsReading);

            // The first start frame of each automated inventory: session, target, power, RF mode
            // (the stand-in is an E710) and Q range, as ExecLoop picks them for type and population.
            var starts = new ConcurrentQueue<byte[]>();
            // Only sent frames with command START_CUSTOM_INVENTORY are kept, which is how each
            // automated start is captured.
            reader.SetOriginalDataCallback(f => { if (f[4] == (byte)Cmd.START_CUSTOM_INVENTORY) starts.Enqueue(f); }, _ => { });
            // Each entry holds a start call, its stop call and the expected session, target,
            // power, RF mode and two Q bytes.
            var automated = new (System.Func<int> start, System.Func<int> stop, (Session, Target, int, RFMode, int, int) frame)[]
            {
                (() => reader.StartWeakTagInventory(1500, 100), reader.StopWeakTagInventory, (Session.S1, Target.A, 1500, RFMode.MODE_15, 5, 8)),
                (() => reader.StartMultiTagInventory(2500, 600), reader.StopMultiTagInventory, (Session.S1, Target.A, 2500, RFMode.MODE_15, 8, 10)),
                (() => reader.StartFewTagInventory(2000), reader.StopFewTagInventory, (Session.S0, Target.AB, 2000, RFMode.MODE_15, 3, 6)),
                (() => reader.StartFastInventory(2500, 2000), reader.StopFastInventory, (Session.S0, Target.AB, 2500, RFMode.MODE_103, 10, 12)),
            };
            foreach (var (start, stop, frame) in automated)
            {
                // Clearing first ensures that First below returns a frame from this start and not
                // from the previous one.
                starts.Clear();
                Assert.Equal(0, start());
                Assert.True(Paths.Eventually(() => !starts.IsEmpty));
                Assert.Equal(0, stop());
                Assert.False(reader.IsReading);
                var f = starts.First();
                // Session is byte 6, target byte 7, power an int16 at 8, RF mode an int16 at 14,
                // and the Q values bytes 17 and 18; for example, StartWeakTagInventory(1500, 100)
                // must produce (S1, A, 1500, MODE_15, 5, 8).
                Assert.Equal(frame, ((Session)f[6], (Target)f[7], Utils.BytesToInt16(f, 8), (RFMode)Utils.BytesToInt16(f, 14), (int)f[17], (int)f[18]));
            }
        }

        [Fact]
        public void InlayReadReportsEpcAndTid()
        {
            var seen = new ConcurrentDictionary<string, InventoryCallbackEventArgs>();
            reader.InventoryCallback += (s, e) => seen[e.Epc] = e;
            // This reads 6 words of the TID bank, so each report's Tid and Data must both equal
            // the tag's second field.
            Assert.Equal(0, reader.StartInlayRead(new InventoryConfig { MemBank = Bank.TID, WordAddress = 0, WordLength = 6 }));
            // Unlike the count wait above, this needs exactly one dictionary entry per tag.
            Assert.True(Paths.Eventually(() => seen.Count == Epcs.Count));
            Assert.Equal(0, reader.StopInlayRead());
            Assert.All(StandIn.Tags, t => Assert.Equal((t[1], t[1]), (seen[t[0]].Tid, seen[t[0]].Data)));
        }

        [Fact]
        public void SearchReportsTagsThenTheEnd()
        {
            var results = new ConcurrentQueue<SearchTagCallbackEventArgs>();
            reader.SearchTagCallback += (s, e) => results.Enqueue(e);
            // With TagMax 2 and a 3000 timeout the search ends by itself; the end is marked by a
            // result whose State is false, and IsReading is already false by then.
            Assert.Equal(0, reader.StartSearchTag(new SearchConfig { Power = 2500, TagMax = 2, Timeout = 3000 }));
            Assert.True(reader.IsReading);
            Assert.True(Paths.Eventually(() => results.Any(r => !r.State)));
            Assert.False(reader.IsReading);
            // The tags found must be the first two EPCs, in StandIn order.
            Assert.Equal(Epcs.Take(2), results.Where(r => r.State).Select(r => r.Epc));
            Assert.Equal(2500, results.First().Power);

            // A search with no tag limit and no timeout runs until StopSearchTag.
            results.Clear();
            Assert.Equal(0, reader.StartSearchTag(new SearchConfig { TagMax = 0, Timeout = 0 }));
            // More reports than there are tags shows that the search keeps reporting past a single
            // round until it is stopped.
            Assert.True(Paths.Eventually(() => results.Count > Epcs.Count));
            Assert.Equal(0, reader.StopSearchTag());
            Assert.False(reader.IsReading);
        }

        [Fact]
        public void TriggerInventoryReadsOnAnInputEdge()
        {
            var rule = new GpiInventoryRule { StartGPI = GPI.GPI_1, EndGPI = GPI.GPI_0, StartEvent = Level.LOW, EndEvent = Level.HIGH, DelayTime = 100, WorkTime = 2000 };
            Assert.Equal(0, reader.SetGpiInventoryRule(rule));
            Assert.Equal(0, reader.GetGpiInventoryRule(out GpiInventoryRule got));
            // The rule round trip is compared through ToString, which covers all six fields.
            Assert.Equal(rule.ToString(), got.ToString());

            var events = new ConcurrentQueue<TriggerEventCallbackEventArgs>();
            var reads = new ConcurrentQueue<InventoryCallbackEventArgs>();
            reader.TriggerEventCallback += (s, e) => events.Enqueue(e);
            reader.InventoryCallback += (s, e) => reads.Enqueue(e);
            Assert.Equal(0, reader.StartTriggerInventory(new TriggerInventoryConfig { Gpi = GPI.GPI_1, Power = 2000, Data = Content.EPC_TID, Timeout = 300 }));
            Assert.True(reader.IsReading);
            // Raising GPI 1 must first produce an UP event for GPI_1 and finally a TIMEOUT after
            // the 300 timeout.
            standIn.Input("gpi 1 high");
            Assert.True(Paths.Eventually(() => events.Any(e => e.Event == TriggerEvent.TIMEOUT)));
            Assert.Equal((GPI.GPI_1, TriggerEvent.UP), (events.First().Gpi, events.First().Event));
            // Because Data is EPC_TID, the reads must include tag 0 with its TID filled in.
            Assert.Contains(reads, r => r.Epc == Epcs[0] && r.Tid == StandIn.Tags[0][1]);
            Assert.Equal(0, reader.StopTriggerInventory());
            Assert.False(reader.IsReading);
        }

        [Fact]
        public void AccessesTheSelectedTag()
        {
            Assert.Equal(0, reader.SetSelectMode(Select.SELECT_ASSERTED));
            // In SELECT_ASSERTED mode this selects tag 1 by its EPC, and the later reads and
            // writes act on that tag.
            Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = Epcs[1] }));
            // A ReadConfig left at its defaults reads the EPC bank from the word where the EPC
            // begins, so 5 words return the whole EPC.
            Assert.Equal(0, reader.ReadTag(new ReadConfig { WordLength = 5 }, out string epc));
            Assert.Equal(Epcs[1], epc);
            Assert.Equal(0, reader.ReadTag(new ReadConfig { MemBank = MemBank.TID, WordAddress = 0, WordLength = 6 }, out string tid));
            Assert.Equal(StandIn.Tags[1][1], tid);

            // Two words are written at word 1, so reading 3 words from word 0 gives the untouched
            // word 0 "0102" followed by "11112222".
            Assert.Equal(0, reader.WriteTag(new WriteConfig { WordLength = 2, Data = "11112222", MemBank = MemBank.USER, WordAddress = 1 }));
            Assert.Equal(0, reader.ReadTag(new ReadConfig { MemBank = MemBank.USER, WordAddress = 0, WordLength = 3 }, out string user));
            Assert.Equal("010211112222", user);

            Assert.Equal(0, reader.WriteTagAdvance(new WriteConfig { WordLength = 5, Data = "0123456789ABCDEF0003" }, out OperationTag tag));
            // WriteTagAdvance changes the tag's EPC and returns the PC "2800" with the new EPC, so
            // the tag must be selected again by that EPC before the next write.
            Assert.Equal(("2800", "0123456789ABCDEF0003"), (tag.PC, tag.Epc));
            Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = tag.Epc }));
            Assert.Equal(0, reader.WriteTagBlock(new WriteConfig { WordLength = 5, Data = "0123456789ABCDEF0004" }, out tag));
            Assert.Equal("0123456789ABCDEF0004", tag.Epc);
            // The block write returns the tag's TID, which must still be that of tag 1.
            Assert.Equal(StandIn.Tags[1][1], tag.Tid);

            // A permanently locked bank refuses writes, and a forced write cannot open it.
            Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = tag.Epc }));
            // After the USER bank is permanently locked, a plain write returns 1225 and a forced
            // write returns 1223, so neither changes the bank.
            Assert.Equal(0, reader.LockTag(new LockConfig { MemBank = MemBank.USER, LockType = LockType.PERMANENT_LOCK }));
            var userWrite = new WriteConfig { MemBank = MemBank.USER, WordAddress = 0, WordLength = 1, Data = "AAAA" };
            Assert.Equal(1225, reader.WriteTag(userWrite));
            Assert.Equal(1223, reader.WriteTagForce(userWrite, out _));
            // The EPC bank is not locked, so a forced write to it succeeds and returns the new
            // EPC.
            Assert.Equal(0, reader.WriteTagForce(new WriteConfig { WordLength = 5, Data = "0123456789ABCDEF0005" }, out tag));
            Assert.Equal("0123456789ABCDEF0005", tag.Epc);

            Assert.Equal(0, reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = Epcs[2] }));
            // Tag 2 is killed with its fifth field, and after that a read of the still-selected
            // tag returns 1023.
            Assert.Equal(0, reader.KillTag(StandIn.Tags[2][4]));
            Assert.Equal(1023, reader.ReadTag(new ReadConfig(), out _));
        }

        [Fact]
        public void DrivesTheBasicGpio()
        {
            var events = new ConcurrentQueue<GpiEventCallbackEventArgs>();
            reader.GpiEventCallback += (s, e) => events.Enqueue(e);
            Assert.Equal(0, reader.SetGpio(new byte[] { 16, 0 }));
            Assert.Equal(0, reader.SetGpo(GPO.GPO_1, Level.HIGH));
            Assert.Equal(0, reader.SetGpi(GPI.GPI_0, GpiSetting.BOTH_EDGE_REPORT));
            // The GPI level reads LOW before any input is driven.
            Assert.Equal(0, reader.GetGpi(GPI.GPI_0, out GpioInfo info));
            Assert.Equal("GpioInfo(No = 0, Value = LOW, Setting = BOTH_EDGE_REPORT)", info.ToString());

            // The high input must produce exactly one RISE event, and GetGpi must then read HIGH.
            standIn.Input("gpi 0 high");
            Assert.True(Paths.Eventually(() => events.Count == 1));
            Assert.Equal("GpiEvent(No = 0, Event = RISE)", events.Single().ToString());
            Assert.Equal(0, reader.GetGpi(GPI.GPI_0, out info));
            Assert.Equal(Level.HIGH, info.Value);
        }

        [Fact]
        public void DrivesTheExtendedBoard()
        {
            // The GPI settings read back as 1 and 2, with GPI 2 left at 0; the GPO bytes show GPO
            // 0 high from the level array here and GPO 3 high from SetGpoEx.
            Assert.Equal(0, reader.SetGpioEx(new[] { GpiSetting.RISE_EDGE_REPORT, GpiSetting.DESC_EDGE_REPORT }, new[] { Level.HIGH }));
            Assert.Equal(0, reader.SetGpoEx(GPO.GPO_3, Level.HIGH));
            Assert.Equal(0, reader.GetGpioEx(out byte[] gpis, out byte[] gpos));
            Assert.Equal(new byte[] { 1, 2, 0 }, gpis.Take(3));
            Assert.Equal(new byte[] { 1, 0, 0, 1 }, gpos.Take(4));

            Assert.Equal(0, reader.SetGpiEx(GPI.GPI_2, GpiSetting.BOTH_EDGE_REPORT));
            Assert.Equal(0, reader.GetGpiEx(GPI.GPI_2, out GpioInfo info));
            Assert.Equal("GpioInfo(No = 2, Value = LOW, Setting = BOTH_EDGE_REPORT)", info.ToString());

            Assert.Equal(0, reader.SetLed(new LedConfig { Action = LedAction.BREATH, Red = 255 }));
            Assert.Equal(0, reader.SetAddressEx(7));
            Assert.Equal(0, reader.SetProtocolEx(Protocol.RS485));
            Assert.Equal(0, reader.GetConfigEx(out ConfigEx config));
            Assert.Equal((7, Protocol.RS485), (config.Address, config.Protocol));

            // For the GPIO-count query, both Option and Data read 8.
            Assert.Equal(0, reader.GetBoardInfoEx(BoardSettingType.TYPE_GET_GPIO_NUM, out BoardInfo board));
            Assert.Equal((8, 8), (board.Option, board.Data));
            // The raw overload with type 0x00 returns the counts at bytes 3 and 2.
            Assert.Equal(0, reader.GetBoardInfoEx(0x00, out byte[] counts));
            Assert.Equal((8, 8), (counts[3], counts[2]));
            Assert.Equal(0, reader.SetBoardInfoEx(new BoardInfo { Type = BoardSettingType.TYPE_SET_GPI_DEBOUNCE_TIME, Option = 20 }));
            Assert.Equal(0, reader.GetBoardInfoEx(BoardSettingType.TYPE_SET_GPI_DEBOUNCE_TIME, out board));
            Assert.Equal(20, board.Option);
            // A raw set with type 0x04 must read back the same four bytes.
            Assert.Equal(0, reader.SetBoardInfoEx(0x04, new byte[] { 0, 0, 0, 1 }));
            Assert.Equal(0, reader.GetBoardInfoEx(0x04, out byte[] data));
            Assert.Equal(new byte[] { 0, 0, 0, 1 }, data);
        }

        [Fact]
        public void SetsThenGetsTheWorkModes()
        {
            // The two work modes fill different fields, and each one is set and then compared with
            // its read-back copy through ToString.
            var continuous = new ReaderWorkModeInfo
            {
                Port = TransferType.Ethernet, WorkMode = ReaderWorkMode.MODE_CONTINUE, Prefix = "AB", PrefixLen = 2,
                SeparatorLen = 2, NoTagInfo = "none", NoTagLen = 4, CycleTime = 500
            };
            var trigger = new ReaderWorkModeInfo
            {
                WorkMode = ReaderWorkMode.MODE_TRIGGER, Suffix = ";", SuffixLen = 1, SeparatorLen = 2, NoTagLen = 5, StartGPI = GPI.GPI_1, EndGPI = GPI.GPI_0,
                StartEvent = Level.LOW, SendMode = SendMode.DELAY_TIME, DelayTime = 100, WorkTime = 3000
            };
            foreach (var mode in new[] { continuous, trigger })
            {
                Assert.Equal(0, reader.SetReaderWorkMode(mode));
                Assert.Equal(0, reader.GetReaderWorkMode(out ReaderWorkModeInfo info));
                Assert.Equal(mode.ToString(), info.ToString());
            }

            // Separate GPO controls are configured for when a tag is read and when none is.
            var gpo = new GPOWorkModelInfo
            {
                WorkModel = GPOWorkModel.AUTO,
                ReadTag = new GPOControl { No = GPO.GPO_2, WorkTime = 500, Level = Level.HIGH },
                NoTag = new GPOControl { No = GPO.GPO_3, WorkTime = 100, Level = Level.LOW },
            };
            Assert.Equal(0, reader.SetGPOWorkMode(gpo));
            Assert.Equal(0, reader.GetGPOWorkModel(out GPOWorkModelInfo got));
            Assert.Equal(gpo.ToString(), got.ToString());
        }

        [Fact]
        public void PassesRawCommandsAndFrames()
        {
            var sent = new ConcurrentQueue<byte[]>();
            var received = new ConcurrentQueue<byte[]>();
            reader.SetOriginalDataCallback(sent.Enqueue, received.Enqueue);
            // Command 0x02 with a single zero byte must go out starting A0 05 FF 00 02 00, with
            // the command at byte 4 and the payload from byte 5; the reply carries the same
            // command at byte 4.
            Assert.Equal(0, reader.ProcessCmd(0x02, new byte[] { 0 }));
            Assert.Equal(new byte[] { 0xA0, 0x05, 0xFF, 0x00, 0x02, 0x00 }, sent.Single().Take(6));
            Assert.Equal(0x02, received.Single()[4]);

            // Command 0x7F returns 1304, and the message for that code is checked on the next
            // line.
            Assert.Equal(1304, reader.ProcessCmd(0x7F, new byte[] { 0 }));
            Assert.Equal("操作不支持", ErrorCode.GetErrorMsg(1304));
            // ErrorCode.SUCCESS maps to "SUCCESS", and the code 1000 maps to a generic message.
            Assert.Equal("SUCCESS", ErrorCode.GetErrorMsg(ErrorCode.SUCCESS));
            Assert.Equal("未知错误", ErrorCode.GetErrorMsg(1000));
        }
    }
}
