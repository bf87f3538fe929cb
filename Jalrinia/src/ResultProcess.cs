/*
 * Drives a reader device through an IConnectHandle. Each public command method builds a
 * DataPacket, sends it and waits for the reply. Received bytes are framed and checksum-checked,
 * then either queued as the awaited reply or handed to the inventory, heartbeat, GPI and trigger
 * callbacks. ProcessCmd sends under a lock, records the awaited command in RequestCmd and blocks
 * on an AutoResetEvent that AnalyzeExtractData sets once a matching packet is queued in Responses;
 * getters then dequeue that packet and decode fixed byte offsets. Connect has to succeed first,
 * since ProcessCmd refuses every command but CONNECT while IsConnected is false. The
 * Start*TagInventory methods fill caches through Prepare, then run ExecLoop on a background thread
 * that keeps starting custom inventory rounds per enabled antenna until StopSpecialTagInventory or
 * a disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;

using Jalrinia.Data;
using Jalrinia.Data.Config;
using Jalrinia.Util;

namespace Jalrinia {
    /// <summary>
    /// One instance serves one connection at a time: Connect replaces Handle and clears the reply
    /// queue, while the cached antenna, region, chip type and FastId values are kept across
    /// Disconnect and a later Connect.
    /// </summary>
    public class ResultProcess {

        #region "Param & Const"

        /// <summary>连接后的操作句柄</summary>
        private IConnectHandle Handle;

        /// <summary>数据缓存</summary>
        private byte[] mUnprocessedBytes;

        /// <summary>读写器是否已连接</summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Serializes ProcessCmd so only one command is awaited at a time, and also guards
        /// allowStart so ExecLoop cannot start a round after StopSpecialTagInventory has cleared
        /// it.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 控制线程同步
        /// </summary>
        private readonly AutoResetEvent @event = new AutoResetEvent(false);
        /// <summary>
        /// Set by StopSpecialTagInventory to cut ExecLoop's dwell wait short, so a stop takes
        /// effect without waiting out the current antenna's dwell time.
        /// </summary>
        private readonly AutoResetEvent _stopEvent = new AutoResetEvent(false);
        /// <summary>
        /// Holds replies to the command ProcessCmd is waiting on; AnalyzeExtractData only enqueues
        /// packets whose command byte matches RequestCmd, and a successful getter dequeues the one
        /// packet ProcessCmd left there.
        /// </summary>
        private readonly ThreadSafeQueue<DataPacket> Responses = new ThreadSafeQueue<DataPacket>();

        /// <summary>
        /// The command whose reply is awaited; it is set back to Cmd.None once the wait ends or
        /// times out, so replies that arrive later are no longer queued.
        /// </summary>
        private Cmd RequestCmd;

        /// <summary>超时时间（ms）</summary>
        public int Timeout { get; set; } = 4000;
        #endregion
        /// <summary>
        /// True while any reading mode started here is active; each Start method sets it together
        /// with its own mode flag and the matching Stop clears both, which Disconnect relies on to
        /// pick the stop it runs.
        /// </summary>
        public bool IsReading { get; private set; }
        public bool IsInlayRead { get; private set; }
        public bool IsCustomInventory { get; private set; }
        public bool IsTriggerInventory { get; private set; }
        /// <summary>
        /// Also cleared, together with IsReading, by ProcessSearchTag when the device reports a
        /// nonzero state in a search packet.
        /// </summary>
        public bool IsSearchTag { get; private set; }
        /// <summary>
        /// FREQ_CUSTOM doubles as "not read yet": Prepare queries the region only while it still
        /// holds this value, and GetRegion, GetFrequency and SetFrequency overwrite it.
        /// </summary>
        private Region Region = Region.FREQ_CUSTOM;
        /// <summary>
        /// Zero until Prepare reads the antenna-count flag; it becomes 64 or 8 then, and goes back
        /// to zero if loading any antenna config fails, so the next Prepare retries.
        /// </summary>
        private int AntCount = 0;
        /// <summary>
        /// -1 means unknown, so Prepare asks the device; the FastId and tag-config setters and
        /// getters set it to 1 or 0, and ExecLoop turns 1 into CustomInventoryConfig.FastId.
        /// </summary>
        private int FastId = -1;
        /// <summary>
        /// True from a successful Prepare until a stop or a failed start clears it; while true,
        /// Prepare returns CONFLICT, and ExecLoop keeps running only as long as it stays true.
        /// </summary>
        private bool allowStart = false;
        /// <summary>
        /// Antenna configs keyed by antenna id, filled by SetAntConfig and GetAntConfig on success;
        /// Prepare reads it by keys 0 through Count-1, so those keys have to be present.
        /// </summary>
        private readonly Dictionary<int, AntConfig> AntMap = new Dictionary<int, AntConfig>();
        /// <summary>
        /// Enabled antennas in ascending id order, rebuilt by each Prepare; ExecLoop walks it once
        /// per round.
        /// </summary>
        private readonly LinkedList<AntConfig> AntLink = new LinkedList<AntConfig>();
        /// <summary>
        /// Channel tables for ExecLoop, chosen by Region; each round picks one entry at random per
        /// antenna, and any region other than FCC and ETSI uses AryFreqCHN.
        /// </summary>
        private readonly int[] AryFreqFCC = new[] { 915750, 915250, 903250, 926750, 926250, 904250, 927250, 920250, 919250, 909250, 918750, 917750, 905250, 904750, 925250, 921750, 914750, 906750, 913750, 922250, 911250, 911750, 903750, 908750, 905750, 912250, 906250, 917250, 914250, 907250, 918250, 916250, 910250, 910750, 907750, 924750, 909750, 919750, 916750, 913250, 923750, 908250, 925750, 912750, 924250, 921250, 920750, 922750, 902750, 923250 };
        private readonly int[] AryFreqETSI = new[] { 865700, 866300, 866900, 867500 };
        private readonly int[] AryFreqCHN = new[] { 921375, 922625, 920875, 923625, 921125, 920125, 920625, 923125, 921625, 922125, 923875, 921875, 922875, 924125, 923375, 922375, 924375 };
        /// <summary>
        /// Chip type that ExecLoop uses to pick the RF mode; TYPE_UNKNOWN makes Prepare read it
        /// from the hardware info, and the two-out GetRFMode refreshes it.
        /// </summary>
        private ChipType ChipType = ChipType.TYPE_UNKNOWN;
        /// <summary>
        /// Kind of automated inventory read by ExecLoop; each Start*TagInventory method assigns it
        /// before calling Prepare.
        /// </summary>
        private InventoryType type = InventoryType.COMMON;

        /// <summary>Tag数据回调</summary>
        private Action<InventoryCallbackEventArgs> TagDataCallback;
        /// <summary>心跳回调接口</summary>
        private Action<HeartbeatCallbackEventArgs> HeartbeatCallback;
        /// <summary>GPI事件回调</summary>
        private Action<GpiEventCallbackEventArgs> GpiEventCallback;
        private Action<SearchTagCallbackEventArgs> SearchTagCallback;
        /// <summary>
        /// Receives trigger events and also the nonzero-state packets of trigger inventory.
        /// </summary>
        private Action<TriggerEventCallbackEventArgs> TriggerEventCallback;
        /// <summary>原始发送数据回调</summary>
        private Action<byte[]> OriginalSendCallback;
        /// <summary>原始接收数据回调</summary>
        private Action<byte[]> OriginalReceiveCallback;

        /// <summary>
        /// Nothing is set up here; Connect supplies the handle and hooks the receive path.
        /// </summary>
        public ResultProcess() {
        }

        /// <summary>
        /// 设置标签数据回调函数
        /// </summary>
        /// <param name="action"></param>
        public void SetTagDataCallback(Action<InventoryCallbackEventArgs> action) {
            // Each callback holder is a single delegate: a later call replaces the earlier one,
            // and passing null turns that callback off, since every call site uses ?.Invoke.
            TagDataCallback = action;
        }

        /// <summary>
        /// 设置心跳数据回调函数
        /// </summary>
        /// <param name="action"></param>
        public void SetHeartbeatCallback(Action<HeartbeatCallbackEventArgs> action) {
            HeartbeatCallback = action;
        }

        /// <summary>
        /// 设置GPi事件回调函数
        /// </summary>
        /// <param name="action"></param>
        public void SetGpiEventCallback(Action<GpiEventCallbackEventArgs> action) {
            GpiEventCallback = action;
        }
        public void SetSearchTagCallback(Action<SearchTagCallbackEventArgs> action) {
            SearchTagCallback = action;
        }
        public void SetTriggerEventCallback(Action<TriggerEventCallbackEventArgs> action) {
            TriggerEventCallback = action;
        }

        /// <summary>
        /// 设置原始数据回调
        /// </summary>
        /// <param name="onSend">发送数据回调</param>
        /// <param name="onReceive">接收数据回调</param>
        public void SetOriginalDataCallback(Action<byte[]> onSend, Action<byte[]> onReceive) {
            // onSend gets every framed packet sent by ProcessCmd and SendData; onReceive gets each
            // extracted frame before its checksum is checked, so frames that are then dropped are
            // still reported.
            OriginalSendCallback = onSend;
            OriginalReceiveCallback = onReceive;
        }

        #region "command method"
        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="handle">句柄</param>
        /// <returns>错误码</returns>
        public int Connect(IConnectHandle handle) {
            // Marked disconnected first so that only CONNECT can pass ProcessCmd until the
            // handshake succeeds.
            IsConnected = false;
            // Drops replies left from an earlier session so the handshake peeks at a fresh queue.
            Responses.Clear();
            Handle = handle;
            // Registered before the link opens and before CONNECT is sent, because ProcessCmd only
            // learns of the reply through ProcessReceive.
            Handle.OnReceive(data => ProcessReceive(data));
            bool isConnected = Handle.Connect();
            if (isConnected) {
                // CONNECT bypasses the IsConnected check in ProcessCmd; with response false its
                // reply is dropped on success, and a nonzero device state comes back as the error
                // code.
                int res = ProcessCmd(Cmd.CONNECT, false);
                if (res == ErrorCode.SUCCESS) {
                    IsConnected = true;
                }
                else {
                    // A refused handshake closes the link again, leaving IsConnected false.
                    Handle.Disonnect();
                }
                return res;
            }
            else {
                // The transport did not open, so no command was sent.
                return ErrorCode.CONNECT_ERROR;
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns>错误码</returns>
        public int Disconnect() {
            int res = ErrorCode.SUCCESS;
            // A running read mode is stopped first, by its own stop, which clears its flags.
            // Custom inventory is checked first because the automated loops run on it, and their
            // stop ends the loop too. If the stop fails, the connection stays open and that error
            // is returned.
            if (IsReading) {
                if (IsCustomInventory) {
                    res = StopSpecialTagInventory();
                }
                else if (IsInlayRead) {
                    res = StopInlayRead();
                }
                else if (IsTriggerInventory) {
                    res = StopTriggerInventory();
                }
                else if (IsSearchTag) {
                    res = StopSearchTag();
                }
                else {
                    res = StopInventory();
                }
            }
            if (res == ErrorCode.SUCCESS) {
                // Drops any reply a caller never dequeued before the handle is released.
                Responses.Clear();
                if (Handle != null) {
                    Handle.Disonnect();
                    // Handle is nulled so a later Connect supplies a new one; on an instance that
                    // is not reading, Disconnect skips every stop and returns SUCCESS.
                    Handle = null;
                }
                IsConnected = false;
            }
            return res;
        }

        /// <summary>
        /// 获取前置机版本信息
        /// </summary>
        /// <param name="version">out前置机版本信息</param>
        /// <returns>错误码</returns>
        public int GetVersion(out VersionInfo version) {
            version = null;

            // The default response=true leaves the accepted reply in Responses so it can be
            // dequeued and decoded below; every getter here follows this pattern.
            int res = ProcessCmd(Cmd.GET_VERSION);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                // RESULT_EMPTY covers a success whose packet is no longer queued.
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Nine payload bytes form three dotted triples: bytes 1, 2, 3 in the first three
                // slots give firmware "1.2.3", bytes 3-5 form the hardware version and 6-8 the
                // software version.
                version = new VersionInfo() {
                    FirmwareVersion = string.Format("{0}.{1}.{2}", data[0], data[1], data[2]),
                    HardwareVersion = string.Format("{0}.{1}.{2}", data[3], data[4], data[5]),
                    SoftwareVersion = string.Format("{0}.{1}.{2}", data[6], data[7], data[8])
                };
            }

            return res;
        }

        /// <summary>
        /// 设置天线配置参数
        /// </summary>
        /// <param name="config">天线<see cref="AntConfig"/></param>
        /// <returns>错误码</returns>
        public int SetAntConfig(AntConfig config) {
            // Eight-byte payload: antenna id, then power, dwell time and cycles as two-byte values
            // at offsets 1, 3 and 5, then an enable byte.
            byte[] data = new byte[8];
            data[0] = (byte)config.AntId;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.Power), 0, data, 1, sizeof(Int16));
            Buffer.BlockCopy(Utils.Int16Tobytes(config.DwellTime), 0, data, 3, sizeof(Int16));
            Buffer.BlockCopy(Utils.Int16Tobytes(config.Cycles), 0, data, 5, sizeof(Int16));
            data[7] = (byte)(config.Enable ? 0x01 : 0x00);
            // response false discards the reply, leaving nothing queued; AntMap changes only when
            // the device accepted the config.
            int res = ProcessCmd(Cmd.SET_ANT_CONFIG, data, false);
            if (res == ErrorCode.SUCCESS) {
                if (AntMap.ContainsKey(config.AntId)) {
                    AntMap[config.AntId] = config;
                }
                else {
                    AntMap.Add(config.AntId, config);
                }
            }
            return res;
        }

        /// <summary>
        /// 获取天线配置参数
        /// </summary>
        /// <param name="antId">天线Id</param>
        /// <param name="config">out天线<see cref="AntConfig"/></param>
        /// <returns>错误码</returns>
        public int GetAntConfig(int antId, out AntConfig config) {
            config = null;

            // One-byte payload with the antenna id; the reply uses the same eight-byte layout
            // SetAntConfig sends.
            int res = ProcessCmd(Cmd.GET_ANT_CONFIG, new byte[] { (byte)antId });
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                config = new AntConfig {
                    AntId = data[0],
                    Power = Utils.BytesToInt16(data, 1),
                    DwellTime = Utils.BytesToInt16(data, 3),
                    Cycles = Utils.BytesToInt16(data, 5),
                    Enable = data[7] == 0x01,
                };
                // Cached under the requested id, not data[0], which is the key Prepare later looks
                // up.
                if (AntMap.ContainsKey(antId)) {
                    AntMap[antId] = config;
                }
                else {
                    AntMap.Add(antId, config);
                }
            }

            return res;
        }

        public int GetModuleInfo(ModuleSettingType type, out ModuleInfo info) {
            info = null;

            // The reply's first byte echoes the setting type, and that echoed type, not the
            // requested one, selects how the rest is decoded.
            int res = ProcessCmd(Cmd.GET_MODULE_CONFIG, new byte[] { (byte)type });
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                info = new ModuleInfo();
                ModuleSettingType infoType = (ModuleSettingType)data[0];
                info.Type = infoType;
                // Heartbeat: a two-byte value at offset 1 goes to Data and byte 4 to Option.
                if (infoType == ModuleSettingType.TYPE_HEARTBEAT) {
                    info.Option = data[4];
                    info.Data = Utils.BytesToInt16(data, 1);
                }
                else if (infoType == ModuleSettingType.TYPE_HID_FLAG || infoType == ModuleSettingType.TYPE_GET_GPIO_NUM) {
                    info.Data = data[2];
                    info.Option = data[1];
                }
                else {
                    // All other types: a four-byte value at offset 1 goes to Option.
                    info.Option = Utils.BytesToInt32(data, 1);
                }
            }

            return res;
        }
        /// <summary>
        /// The write power is the Option of the TYPE_WRITE_POWER module info, that is, the
        /// four-byte value at offset 1.
        /// </summary>
        public int GetWritePower(out int power) {
            power = 0;
            int res = GetModuleInfo(ModuleSettingType.TYPE_WRITE_POWER, out ModuleInfo info);
            if (res == ErrorCode.SUCCESS) {
                power = info.Option;
            }
            return res;
        }
        public int GetBaud(out int baud) {
            baud = 0;
            int res = GetModuleInfo(ModuleSettingType.TYPE_BAUD, out ModuleInfo info);
            if (res == ErrorCode.SUCCESS) {
                // Option is an index into the baud table, e.g. 2 gives 460800; an index outside
                // 0-4 leaves baud at 0 while still returning SUCCESS.
                switch (info.Option) {
                    case 0:
                    baud = 115200;
                    break;
                    case 1:
                    baud = 230400;
                    break;
                    case 2:
                    baud = 460800;
                    break;
                    case 3:
                    baud = 921600;
                    break;
                    case 4:
                    baud = 1000000;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Same pattern as GetWritePower, with the duty-cycle setting type.
        /// </summary>
        public int GetDutyCycle(out int percent) {
            percent = 0;
            int res = GetModuleInfo(ModuleSettingType.TYPE_DUTY_CYCLE_TIME_PERT, out ModuleInfo info);
            if (res == ErrorCode.SUCCESS) {
                percent = info.Option;
            }
            return res;
        }

        /// <summary>
        /// 获取Q值配置
        /// </summary>
        /// <param name="value">out Q值<see cref="QValue"/></param>
        /// <returns>错误码</returns>
        public int GetQ(out QValue value) {
            value = null;

            int res = ProcessCmd(Cmd.GET_Q);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Four bytes in order: Q type, initial, maximum and minimum Q.
                value = new QValue {
                    Type = (QType)data[0],
                    Init = data[1],
                    Max = data[2],
                    Min = data[3]
                };
            }

            return res;
        }

        /// <summary>
        /// 获取标签寻标参数
        /// </summary>
        /// <param name="query">out标签寻标<see cref="Query"/></param>
        /// <returns>错误码</returns>
        public int GetQuery(out Query query) {
            query = null;
            int res = ProcessCmd(Cmd.GET_QUERY);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Three bytes mapped in order to Select, Session and Target.
                query = new Query {
                    Select = (Select)data[0],
                    Session = (Session)data[1],
                    Target = (Target)data[2]
                };
            }
            return res;
        }

        /// <summary>
        /// 设置FastId功能是否启用
        /// </summary>
        /// <param name="enable">开启</param>
        /// <returns>错误码</returns>
        public int SetFastId(bool enable) {
            // Sends 1 or 0, the same byte SetTagConfig sends with focus off; FastId is cached only
            // after success.
            int res = ProcessCmd(Cmd.SET_TAG_CONFIG, new byte[] { enable ? (byte)0x01 : (byte)0x00 }, false);
            if (res == ErrorCode.SUCCESS) {
                FastId = enable ? 1 : 0;
            }
            return res;
        }

        /// <summary>
        /// 获取FastId功能是否启用
        /// </summary>
        /// <param name="enable">out开启</param>
        /// <returns>错误码</returns>
        public int GetFastId(out bool enable) {
            enable = false;
            int res = ProcessCmd(Cmd.GET_TAG_CONFIG);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // The config byte packs two flags, FastId as 1 and focus as 2, so FastId is on for
                // 1 or 3.
                enable = data[0] == 1 || data[0] == 3;
                FastId = enable ? 1 : 0;
            }
            return res;
        }
        public int SetTagConfig(bool fastId, bool focus) {
            // Encodes fastId as 1 plus focus as 2: both on gives 3, and focus alone gives 2.
            int res = ProcessCmd(Cmd.SET_TAG_CONFIG, new byte[] { (byte)((fastId ? 1 : 0) + (focus ? 2 : 0)) }, false);
            if (res == ErrorCode.SUCCESS) {
                FastId = fastId ? 1 : 0;
            }
            return res;
        }
        public int GetTagConfig(out bool fastId, out bool focus) {
            fastId = false;
            focus = false;
            int res = ProcessCmd(Cmd.GET_TAG_CONFIG);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                fastId = data[0] == 1 || data[0] == 3;
                focus = data[0] == 2 || data[0] == 3;
                FastId = fastId ? 1 : 0;
            }

            return res;
        }

        /// <summary>
        /// 获取硬件信息
        /// </summary>
        /// <param name="info">out硬件信息<see cref="HardwareInfo"/></param>
        /// <returns>错误码</returns>
        public int GetHardwareInfo(out HardwareInfo info) {
            info = null;

            int res = ProcessCmd(Cmd.GET_HARDWARE_INFO);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Pcba is the two-byte value at 0 and the chip type is byte 2. The id is formatted
                // D2, D2, D5 from bytes 3 and 4 and the two-byte value at 5, so 7, 12 and 345 give
                // "071200345". MaxPower is byte 7.
                info = new HardwareInfo() {
                    Pcba = Utils.BytesToInt16(data, 0),
                    Type = (ChipType)data[2],
                    HardwareId = string.Format("{0:D2}{1:D2}{2:D5}", data[3], data[4], Utils.BytesToInt16(data, 5)),
                    MaxPower = data[7],
                };
            }

            return res;
        }

        public int GetProductInfo(out ProductInfo info) {
            info = null;

            int res = ProcessCmd(Cmd.GET_PRODUCT_INFO);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // The model is up to 12 bytes from offset 4, cut at the first ETX byte: with ETX
                // at model index 5, the first five bytes are decoded as ASCII.
                byte[] model = new byte[12];
                Buffer.BlockCopy(data, 4, model, 0, model.Length);
                int idx = 0;
                for (int i = 0; i < model.Length; i++) {
                    if (model[i] == (byte)ControlByte.ETX) {
                        idx = i;
                        break;
                    }
                }
                string str = string.Empty;
                // If no ETX is found, or it is the first byte, idx stays 0 and Model is left
                // empty.
                if (idx > 0) {                    
                    model = new byte[idx];
                    Buffer.BlockCopy(data, 4, model, 0, model.Length);
                    str = Encoding.ASCII.GetString(model);
                }
                // Byte 0 is the product type, byte 1 the serial number, and bytes 2-3 are kept as
                // a hex string.
                info = new ProductInfo {
                    ProductType = (ProductType)data[0],
                    SerialNo = data[1],
                    Reserve = Utils.BytesToHexString(data, 2, 2),
                    Model = str
                };
            }
            return res;
        }

        /// <summary>
        /// 获取使用地区
        /// </summary>
        /// <param name="region">out使用地区<see cref="Region"/></param>
        /// <returns>错误码</returns>
        public int GetRegion(out Region region) {
            // FREQ_CHN1 is only the out value on failure; the cached Region is updated only from a
            // real reply.
            region = Region.FREQ_CHN1;

            int res = ProcessCmd(Cmd.GET_FREQUENCY);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Reads the same GET_FREQUENCY reply as GetFrequency but keeps only its first
                // byte.
                region = (Region)data[0];
                Region = region;
            }

            return res;
        }

        /// <summary>
        /// 设置频率参数
        /// </summary>
        /// <param name="frequency">频率<see cref="Frequency"/></param>
        /// <returns>错误码</returns>
        public int SetFrequency(Frequency frequency) {
            // Eight-byte payload: region byte, a four-byte hopping value at 1, a spacing byte at 5
            // and a two-byte channel count at 6, the same layout GetFrequency decodes.
            byte[] data = new byte[8];
            data[0] = (byte)frequency.Region;
            Buffer.BlockCopy(Utils.Int32Tobytes(frequency.Fhss), 0, data, 1, sizeof(Int32));
            data[5] = (byte)frequency.FreqSpace;
            Buffer.BlockCopy(Utils.Int16Tobytes(frequency.FreqCount), 0, data, 6, sizeof(Int16));

            int res = ProcessCmd(Cmd.SET_FREQUENCY, data, false);
            if (res == ErrorCode.SUCCESS) {
                // Caching the region lets Prepare skip its region query and lets ExecLoop pick the
                // matching channel table.
                Region = frequency.Region;
            }
            return res;
        }
        /// <summary>
        /// 获得频率参数
        /// </summary>
        /// <param name="frequency">out频率<see cref="Frequency"/></param>
        /// <returns>错误码</returns>
        public int GetFrequency(out Frequency frequency) {
            frequency = null;
            int res = ProcessCmd(Cmd.GET_FREQUENCY);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                frequency = new Frequency {
                    Region = (Region)data[0],
                    Fhss = Utils.BytesToInt32(data, 1),
                    FreqSpace = data[5],
                    FreqCount = Utils.BytesToInt16(data, 6),
                };
                Region = frequency.Region;
            }
            return res;
        }

        /// <summary>
        /// 获得Rf通信模式
        /// </summary>
        /// <param name="mode">out Rf通信模式<see cref="RFMode"/></param>
        /// <returns>错误码</returns>
        public int GetRFMode(out RFMode mode) {
            mode = RFMode.MODE_1;
            int res = ProcessCmd(Cmd.GET_RF_MODE);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Byte 0 carries the chip type and the mode is the two-byte value at 1; this
                // overload ignores the chip byte.
                mode = (RFMode)Utils.BytesToInt16(data, 1);
            }

            return res;
        }
        public int GetRFMode(out ChipType type, out RFMode mode) {
            type = ChipType.TYPE_UNKNOWN;
            mode = RFMode.MODE_1;
            int res = ProcessCmd(Cmd.GET_RF_MODE);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                mode = (RFMode)Utils.BytesToInt16(data, 1);
                type = (ChipType)data[0];
                // Caches the chip type for ExecLoop, as Prepare does from the hardware info.
                ChipType = type; 
            }
            return res;
        }

        /// <summary>
        /// 获得信号强度过滤开关状态
        /// </summary>
        /// <param name="enable">out开启</param>
        /// <param name="rssi">out信号强度设置</param>
        /// <returns>错误码</returns>
        public int GetRssiFilter(out bool enable, out float rssi) {
            enable = false;
            rssi = 0;
            int res = ProcessCmd(Cmd.GET_RSSI_FILTER);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                enable = data[0] == 1;
                // The threshold is a signed two-byte value in hundredths, e.g. -6500 becomes
                // -65.0.
                rssi = Utils.Bytes2SignInt(data, 1) / 100f;
            }
            return res;
        }

        /// <summary>
        /// 获取动态q配置
        /// </summary>
        /// <param name="config">out动态q配置<see cref="DynamicQConfig"/></param>
        /// <returns>错误码</returns>
        public int GetDynamicQ(out DynamicQConfig config) {
            config = null;

            int res = ProcessCmd(Cmd.GET_DYNAMIC_Q);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Four single bytes: minimum and maximum cycle, then minimum and maximum count.
                config = new DynamicQConfig {
                    MinCycle = data[0],
                    MaxCycle = data[1],
                    MinCount = data[2],
                    MaxCount = data[3],
                };
            }
            return res;
        }

        /// <summary>
        /// 启动盘点
        /// </summary>
        /// <returns>错误码</returns>
        public int StartInventory() {
            // Tag reports for this mode arrive later as INVENTORY packets and go to
            // TagDataCallback through ProcessInventory.
            int res = ProcessCmd(Cmd.START_INVENTORY);
            if (res == ErrorCode.SUCCESS) {
                IsReading = true;
                DataPacket response;
                // Drops the acknowledgement ProcessCmd left queued, as every Start and Stop method
                // here does; otherwise the next command's Peek would see this old packet instead
                // of its own reply.
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 停止盘点
        /// </summary>
        /// <returns>错误码</returns>
        public int StopInventory() {
            // IsReading is cleared only when the device accepts the stop, so after a failed stop
            // Disconnect also fails and keeps the link.
            int res = ProcessCmd(Cmd.STOP_INVENTORY);
            if (res == ErrorCode.SUCCESS) {
                IsReading = false;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 开始巡检
        /// </summary>
        /// <param name="data">巡检数据</param>
        /// <returns>错误码</returns>
        public int StartInlayRead(byte[] data) {
            // The caller's payload is sent unchanged; reports come back as INLAY_READ packets
            // handled by ProcessInlayRead.
            int res = ProcessCmd(Cmd.START_INLAY_READ, data);
            if (res == ErrorCode.SUCCESS) {
                IsReading = true;
                IsInlayRead = true;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 停止巡检
        /// </summary>
        /// <returns>错误码</returns>
        public int StopInlayRead() {
            int res = ProcessCmd(Cmd.STOP_INLAY_READ);
            if (res == ErrorCode.SUCCESS) {
                IsReading = false;
                IsInlayRead = false;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 开始寻标签
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int StartSearchTag(byte[] data) {
            // Sent with SendData, so there is no lock, no wait and no reply check: SUCCESS only
            // means the packet went to the handle, and the flags are set at once. Answers arrive
            // as SEARCH_TAG packets, and a nonzero state in them clears the flags again.
            if (!IsConnected) return ErrorCode.DISCONNECTED;
            SendData(Cmd.SEARCH_TAG, data);
            IsSearchTag = true;
            IsReading = true;
            return ErrorCode.SUCCESS;
        }

        public int StopSearchTag() {
            int res = ProcessCmd(Cmd.STOP_SEARCH_TAG);
            if (res == ErrorCode.SUCCESS) {
                IsReading = false;
                IsSearchTag = false;
                DataPacket response;
                Responses.TryDequeue(out response);
            }
            return res;
        }

        /// <summary>
        /// 启动外部触发盘点
        /// </summary>
        /// <param name="data"></param>
        /// <returns>错误码</returns>
        public int StartTriggerInventory(byte[] data) {
            // Reports arrive as TRIGGER_INVENTORY packets; a nonzero state in them goes to
            // TriggerEventCallback instead of TagDataCallback.
            int res = ProcessCmd(Cmd.START_TRIGGER_INVENTORY, data);
            if (res == ErrorCode.SUCCESS) {
                IsReading = true;
                IsTriggerInventory = true;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 停止外部触发盘点
        /// </summary>
        /// <returns>错误码</returns>
        public int StopTriggerInventory() {
            int res = ProcessCmd(Cmd.STOP_TRIGGER_INVENTORY);
            if (res == ErrorCode.SUCCESS) {
                IsReading = false;
                IsTriggerInventory = false;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 启动自定义勾选模式盘点
        /// </summary>
        /// <param name="config">参数配置<see cref="CustomInventoryConfig"/></param>
        /// <returns>错误码</returns>
        public int StartCustomInventory(CustomInventoryConfig config) {
            // 18-byte payload: antenna, session, target, two-byte power at 3, four-byte frequency
            // at 5, two-byte RF mode at 9, then Q type, initial, maximum and minimum Q, FastId,
            // action and duty cycle. The zero placeholders are overwritten by the BlockCopy calls
            // below.
            byte[] data = new byte[] {
                (byte)config.AntId,
                (byte)config.Session,
                (byte)config.Target,
                0x00,0x00,  //power
                0x00,0x00,0x00,0x00, //frequency
                0x00,0x00,
                (byte)config.QType,
                (byte)config.QInit,
                (byte)config.QMax,
                (byte)config.QMin,
                (byte)(config.FastId ? 0x01 : 0x00),
                (byte)config.Action,
                (byte)config.DutyCycle
            };
            Buffer.BlockCopy(Utils.Int16Tobytes(config.Power), 0, data, 3, sizeof(Int16));
            Buffer.BlockCopy(Utils.Int32Tobytes(config.Frequency), 0, data, 5, sizeof(int));
            Buffer.BlockCopy(Utils.Int16Tobytes((int)config.RfMode), 0, data, 9, sizeof(Int16));
            // ExecLoop calls this while holding _lock, and ProcessCmd takes _lock again; a C# lock
            // can be re-entered by the thread that holds it. Reports come back as CUSTOM_INVENTORY
            // packets and are decoded like plain inventory.
            int res = ProcessCmd(Cmd.START_CUSTOM_INVENTORY, data);
            if (res == ErrorCode.SUCCESS) {
                IsReading = true;
                IsCustomInventory = true;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 停止自定义勾选模式盘点
        /// </summary>
        /// <returns>错误码</returns>
        public int StopCustomInventory() {
            // Only the device side is stopped here; StopSpecialTagInventory also ends ExecLoop,
            // which would otherwise start the next round.
            int res = ProcessCmd(Cmd.STOP_CUSTOM_INVENTORY);
            if (res == ErrorCode.SUCCESS) {
                IsReading = false;
                IsCustomInventory = false;
                DataPacket response;
                Responses.TryDequeue(out response);
            }

            return res;
        }

        /// <summary>
        /// 启动弱标签盘点
        /// </summary>
        /// <param name="power">天线功率</param>
        /// <returns>错误码</returns>
        public int StartWeakTagInventory(int power, int population) {
            // WEAK has no branch of its own in ExecLoop: it takes the default path that rotates
            // S1/A, S2/A and S2/B over rounds.
            type = InventoryType.WEAK;
            int res = Prepare(power, population);
            if (res != ErrorCode.SUCCESS) {
                // Clearing allowStart on failure lets a later start pass the guard in Prepare; a
                // CONFLICT leaves it to the inventory that is running.
                if (res != ErrorCode.CONFLICT) allowStart = false;
                return res;
            }
            (loop = new Thread(ExecLoop) { IsBackground = true }).Start();
            return ErrorCode.SUCCESS;
        }

        /// <summary>
        /// 停止特殊盘点
        /// </summary>
        /// <returns>错误码</returns>
        public int StopSpecialTagInventory() {
            // Clearing allowStart under the command lock and signalling _stopEvent wakes ExecLoop
            // out of its dwell wait and stops it starting new rounds; the round already running
            // on the device is then stopped.
            lock (_lock) {
                allowStart = false;
            }
            _stopEvent.Set();
            // Returns the device's stop result; allowStart stays cleared even if that stop fails.
            return StopCustomInventory();
        }

        /// <summary>
        /// 启动多标签盘点
        /// </summary>
        /// <param name="power">天线功率</param>
        /// <returns>错误码</returns>
        public int StartMultiTagInventory(int power, int population) {
            // MULTI uses session S1 with target A on every round.
            type = InventoryType.MULTI;
            int res = Prepare(power, population);
            if (res != ErrorCode.SUCCESS) {
                if (res != ErrorCode.CONFLICT) allowStart = false;
                return res;
            }
            (loop = new Thread(ExecLoop) { IsBackground = true }).Start();
            return ErrorCode.SUCCESS;
        }

        /// <summary>
        /// 启动快速盘点
        /// </summary>
        /// <param name="power">天线功率</param>
        /// <returns>错误码</returns>
        public int StartFastInventory(int power, int population) {
            // FAST uses session S0 with target AB, and an RF mode chosen in ExecLoop by chip type.
            type = InventoryType.FAST;
            int res = Prepare(power, population);
            if (res != ErrorCode.SUCCESS) {
                if (res != ErrorCode.CONFLICT) allowStart = false;
                return res;
            }
            (loop = new Thread(ExecLoop) { IsBackground = true }).Start();
            return ErrorCode.SUCCESS;
        }
        /// <summary>
        /// Prepare gets population 0 here, which ExecLoop ignores for FEW: Q is fixed between 3 and
        /// 6, with session S0 and target AB.
        /// </summary>
        public int StartFewTagInventory(int power) {
            type = InventoryType.FEW;
            int res = Prepare(power);
            if (res != ErrorCode.SUCCESS) {
                if (res != ErrorCode.CONFLICT) allowStart = false;
                return res;
            }
            (loop = new Thread(ExecLoop) { IsBackground = true }).Start();
            return ErrorCode.SUCCESS;
        }

        /// <summary>
        /// Loads what ExecLoop needs, querying the device only for values not cached yet: chip
        /// type, antenna count and configs, region and FastId. allowStart is set before these
        /// queries, so a failure leaves it true and the calling Start method clears it.
        /// </summary>
        private int Prepare(int power, int population=0) {
            // CONFLICT while an automated inventory is marked running; the Start methods leave
            // allowStart alone in that case.
            if (allowStart) return ErrorCode.CONFLICT;
            // A stopped loop ends before a new one starts, and a stop it did not take is not left
            // for the new one.
            loop?.Join();
            _stopEvent.Reset();
            allowStart = true;
            if (ChipType == ChipType.TYPE_UNKNOWN) {
                if (GetHardwareInfo(out HardwareInfo info) != ErrorCode.SUCCESS) {
                    return ErrorCode.GET_PARAM_ERROR;
                }
                ChipType = info.Type;
            }
            if (AntCount == 0) {
                if (GetModuleInfo(ModuleSettingType.TYPE_64ANT_FLAG, out ModuleInfo info) != ErrorCode.SUCCESS) {
                    return ErrorCode.GET_PARAM_ERROR;
                }
                // Option 1 from the 64-antenna flag means 64 antennas; any other value means 8.
                AntCount = info.Option == 1 ? 64 : 8;
                for (int i = 0; i < AntCount; i++) {
                    // Ids already in AntMap are not asked again; a failure resets AntCount so a
                    // later Prepare runs this whole block anew.
                    if (AntMap.ContainsKey(i)) continue;
                    if (GetAntConfig(i, out AntConfig config) != ErrorCode.SUCCESS) {
                        AntCount = 0;
                        return ErrorCode.GET_PARAM_ERROR;
                    }
                }
            }

            AntLink.Clear();
            // Looks up AntMap by keys 0 to Count-1, so the enabled order follows antenna ids: with
            // ids 0-7 cached and 2 and 5 enabled, AntLink holds 2, then 5.
            for (int i = 0; i < AntMap.Count; i++) {
                if (AntMap[i].Enable)
                    AntLink.AddLast(AntMap[i]);
            }

            // ANT_EMPTY when no cached antenna is enabled, since ExecLoop would have nothing to
            // cycle.
            if (AntLink.Count == 0) return ErrorCode.ANT_EMPTY;

            if (Region == Region.FREQ_CUSTOM) {
                // GetRegion stores the reply in Region; that stored value is what is needed, and
                // the out value is not used.
                if (GetRegion(out Region value) != ErrorCode.SUCCESS) {
                    return ErrorCode.GET_PARAM_ERROR;
                }
            }

            if (FastId==-1) {
                // GetFastId sets the FastId field to 1 or 0, which is what ExecLoop reads.
                if (GetFastId(out bool value) != ErrorCode.SUCCESS) {
                    return ErrorCode.GET_PARAM_ERROR;
                }
            }
            // Saved for ExecLoop, which reads them on its own thread after this returns.
            this.power = power;
            this.population = population;

            return ErrorCode.SUCCESS;
        }
        /// <summary>
        /// Power used for every round and the tag population that picks the Q range; both are set
        /// by Prepare.
        /// </summary>
        int power;
        int population;
        /// <summary>
        /// The thread of the last automated inventory's ExecLoop: a background one, so that a
        /// program that ends without stopping it can exit.
        /// </summary>
        private Thread loop;

        /// <summary>
        /// Runs on the thread started by the Start*TagInventory methods. The channel table and Q
        /// range are fixed once at entry. Each round then picks a session and target, and for every
        /// enabled antenna starts one custom inventory on a random channel and waits out that
        /// antenna's dwell time.
        /// </summary>
        private void ExecLoop() {
            int rounds = 0;
            int[] aryFreq;
            switch (Region) {
                case Region.FREQ_FCC:
                aryFreq = AryFreqFCC;
                break;
                case Region.FREQ_ETSI:
                aryFreq = AryFreqETSI;
                break;
                default:
                aryFreq = AryFreqCHN;
                break;
            }
            Random rand = new Random();
            // 10-12 remains the range for populations above 1000; FEW always uses 3-6 whatever the
            // population.
            int qMin = 10;
            int qMax = 12;
            if (type == InventoryType.FEW) {
                qMin = 3;
                qMax = 6;
            }
            else {
                // Population bands: e.g. 300 falls in the second band and gives Q from 6 to 9.
                if (population <= 100) {
                    qMin = 5;
                    qMax = 8;
                }
                else if (population <= 500) {
                    qMin = 6;
                    qMax = 9;
                }
                else if (population <= 1000) {
                    qMin = 8;
                    qMax = 10;
                }
            }
            // Ends when a stop clears allowStart or the connection drops; IsConnected is checked
            // only here, between rounds.
            while (allowStart && IsConnected) {
                Session session = Session.S1;
                Target target = Target.A;
                if (type == InventoryType.FEW) {
                    session = Session.S0;
                    target = Target.AB;
                }
                else if (type == InventoryType.MULTI) {
                    session = Session.S1;
                    target = Target.A;
                }
                else if (type == InventoryType.FAST) {
                    session = Session.S0;
                    target = Target.AB;
                }
                else if (rounds % 3 == 1) {
                    session = Session.S2;
                    target = Target.A;
                }
                else if (rounds % 3 == 2) {
                    session = Session.S2;
                    target = Target.B;
                }
                rounds++;
                for (var node = AntLink.First; node != null; node = node.Next) {
                    // RF mode is MODE_5 for an E310 chip whatever the type; otherwise FAST uses
                    // MODE_1 on an E510 and MODE_103 on other chips, and every other type uses
                    // MODE_15. QInit takes qMin and QMax takes qMax.
                    CustomInventoryConfig config = new CustomInventoryConfig() {
                        AntId = node.Value.AntId,
                        Power = power,
                        Session = session,
                        Target = target,
                        RfMode = ChipType == ChipType.TYPE_E310 ? RFMode.MODE_5 : (type == InventoryType.FAST ? (ChipType == ChipType.TYPE_E510?RFMode.MODE_1:RFMode.MODE_103) : RFMode.MODE_15),
                        QInit = qMin,
                        QMax = qMax,
                        FastId = FastId == 1,
                        Frequency = aryFreq[rand.Next(aryFreq.Length)]
                    };
                    // Checked under the command lock, so no round starts after a stop.
                    lock (_lock) {
                        if (!allowStart) return;
                        // The result of the start is not checked, so a failed round still goes on
                        // to the dwell wait and the next antenna.
                        StartCustomInventory(config);
                    }

                    // Waits the antenna's dwell time less 20 ms, e.g. 200 gives 180, and any value
                    // up to 20 gives no wait; a set _stopEvent ends the loop at once.
                    if (_stopEvent.WaitOne(Math.Max(0, node.Value.DwellTime - 20))) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 读标签
        /// </summary>
        /// <param name="data">读取参数</param>
        /// <param name="strData">out标签数据</param>
        /// <returns>错误码</returns>
        public int ReadTag(byte[] data, out string strData) {
            strData = null;

            // The tag data is the hex of the reply from offset 4 up to three bytes before its end:
            // a 20-byte reply yields bytes 4 to 16, which is 13 bytes.
            int res = ProcessCmd(Cmd.READ_TAG, data);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                strData = Utils.BytesToHexString(response.AryData, 4, response.AryData.Length - 7);
            }

            return res;
        }

        /// <summary>
        /// 写入标签（高级模式）
        /// </summary>
        /// <param name="data">写入参数</param>
        /// <param name="tag">out操作的标签<see cref="OperationTag"/></param>
        /// <returns>错误码</returns>
        public int WriteTagAdvance(byte[] data, out OperationTag tag) {
            tag = null;

            // Reply layout: timestamp at 1, antenna at 5, signed RSSI in hundredths at 6, EPC
            // length at 8 and EPC from 9, then a TID length byte and the TID.
            int res = ProcessCmd(Cmd.WRITE_TAG_ADVANCE, data);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                tag = new OperationTag() {
                    Timestamp = Utils.BytesToInt32(response.AryData, 1),
                    Ant = response.AryData[5],
                    Rssi = Utils.Bytes2SignInt(response.AryData, 6) / 100.0f,
                };
                int epcLen = response.AryData[8];
                if (epcLen > 0) {
                    byte[] epc = new byte[epcLen];
                    Buffer.BlockCopy(response.AryData, 9, epc, 0, epcLen);
                    string epcStr = Utils.BytesToHexString(epc, 0, epcLen);
                    // The first two bytes of the EPC field, four hex characters, are split off as
                    // PC, and the rest is the EPC.
                    tag.PC = epcStr.Substring(0, 4);
                    tag.Epc = epcStr.Substring(4);
                }
                int tidLen = response.AryData[9 + epcLen];
                if (tidLen > 0) {
                    byte[] tid = new byte[tidLen];
                    Buffer.BlockCopy(response.AryData, 10 + epcLen, tid, 0, tidLen);
                    tag.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                }
            }

            return res;
        }

        /// <summary>
        /// 写入标签（块擦写模式）
        /// </summary>
        /// <param name="data">写入参数</param>
        /// <param name="tag">out操作的标签<see cref="OperationTag"/></param>
        /// <returns>错误码</returns>
        public int WriteTagBlock(byte[] data, out OperationTag tag) {
            tag = null;

            int res = ProcessCmd(Cmd.WRITE_TAG_BLOCK, data);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                // Same fields as the advance reply but starting at offset 0, and the whole EPC
                // field is kept as Epc without a PC split.
                tag = new OperationTag() {
                    Timestamp = Utils.BytesToInt32(response.AryData, 0),
                    Ant = response.AryData[4],
                    Rssi = Utils.Bytes2SignInt(response.AryData, 5) / 100.0f,
                };
                int epcLen = response.AryData[7];
                if (epcLen > 0) {
                    byte[] epc = new byte[epcLen];
                    Buffer.BlockCopy(response.AryData, 8, epc, 0, epcLen);
                    tag.Epc = Utils.BytesToHexString(epc, 0, epcLen);
                }
                int tidLen = response.AryData[8 + epcLen];
                if (tidLen > 0) {
                    byte[] tid = new byte[tidLen];
                    Buffer.BlockCopy(response.AryData, 9 + epcLen, tid, 0, tidLen);
                    tag.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                }
            }

            return res;
        }

        /// <summary>
        /// 获取GPIO状态
        /// </summary>
        /// <param name="info">out GPIO信息<see cref="GpioInfo"/></param>
        /// <returns>错误码</returns>
        public int GetGpi(byte[] bytes, out GpioInfo info) {
            info = null;
            int res = ProcessCmd(Cmd.GET_GPI, bytes);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // The device's GPI number is reduced by one, so 1 becomes 0.
                info = new GpioInfo {
                    No = data[0] - 1,
                    Value = (Level)data[1],
                    Setting = (GpiSetting)data[2],

                };
            }
            return res;
        }

        /// <summary>
        /// 获取GPIO状态（Ex）
        /// </summary>
        /// <param name="gpis">out GPI状态</param>
        /// <param name="gpos">out GPO状态</param>
        /// <returns>错误码</returns>
        public int GetGpioEx(out byte[] gpis, out byte[] gpos) {
            gpis = null;
            gpos = null;
            int res = ProcessCmd(Cmd.GET_EXTEND_GPIO);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // The payload is split into two equal halves, GPIs first; with an odd length such
                // as 9, both get 4 bytes and the last byte is not used.
                gpis = new byte[data.Length >> 1];
                gpos = new byte[data.Length >> 1];
                Buffer.BlockCopy(data, 0, gpis, 0, gpis.Length);
                Buffer.BlockCopy(data, data.Length >> 1, gpos, 0, gpos.Length);
            }
            return res;
        }

        /// <summary>
        /// 获取扩展GPI
        /// </summary>
        /// <param name="bytes">GPI序号</param>
        /// <param name="info">out GPI<see cref="GpioInfo"/></param>
        /// <returns></returns>
        public int GetGpiEx(byte[] bytes, out GpioInfo info) {
            info = null;
            int res = ProcessCmd(Cmd.GET_EXTEND_GPI, bytes);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Unlike GetGpi, No keeps the device's number unchanged.
                info = new GpioInfo {
                    No = data[0],
                    Value = (Level)data[1],
                    Setting = (GpiSetting)data[2],
                };
            }
            return res;
        }

        /// <summary>
        /// 获取主机相关配置
        /// </summary>
        /// <param name="config">out主机相关配置<see cref="ConfigEx"/></param>
        /// <returns>错误码</returns>
        public int GetConfigEx(out ConfigEx config) {
            config = null;
            int res = ProcessCmd(Cmd.GET_EXTEND_CONFIG);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Three single bytes: address, protocol and a data byte.
                config = new ConfigEx {
                    Address = data[0],
                    Protocol = (Protocol)data[1],
                    Data = data[2],
                };
            }
            return res;
        }

        /// <summary>
        /// 获取主机相关配置
        /// </summary>
        /// <param name="setting">主机相关设置类型</param>
        /// <param name="data">out返回数据</param>
        /// <returns>错误码</returns>
        public int GetBoardInfoEx(byte setting, out byte[] data) {
            data = null;
            int res = ProcessCmd(Cmd.GET_EXTEND_INFO, new byte[] { setting });
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                // Returns the four bytes after the echoed setting byte, without decoding them.
                data = new byte[4];
                Buffer.BlockCopy(response.AryData, 1, data, 0, 4);
            }
            return res;
        }

        public int GetBoardInfoEx(BoardSettingType setting, out BoardInfo info) {
            info = null;
            int res = ProcessCmd(Cmd.GET_EXTEND_INFO, new byte[] { (byte)setting });
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                info = new BoardInfo() {
                    Type = setting,
                };
                // The requested setting picks the layout: the GPIO count uses bytes 1 and 2 as
                // Option and Data, and every other setting a four-byte value at 1.
                if (setting == BoardSettingType.TYPE_GET_GPIO_NUM) {
                    if (response == null) {
                        return ErrorCode.RESULT_EMPTY;
                    }
                    info.Option = response.AryData[1];
                    info.Data = response.AryData[2];
                }
                else {
                    info.Option = Utils.BytesToInt32(response.AryData, 1);
                }
            }
            return res;
        }

        /// <summary>
        /// 获取天线回波损耗
        /// </summary>
        /// <param name="data">天线ID</param>
        /// <param name="loss">out回波损耗信息<see cref="ReturnLoss"/></param>
        /// <returns>错误码</returns>
        public int GetReturnLoss(byte[] data, out ReturnLoss loss) {
            loss = null;
            int res = ProcessCmd(Cmd.GET_RETURN_LOSS, data);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                // VSWR is a two-byte value in hundredths and loss a two-byte value in tenths: 150
                // gives 1.5 and 125 gives 12.5.
                loss = new ReturnLoss {
                    VSWR = Utils.BytesToInt16(response.AryData, 1) / 100f,
                    Loss = Utils.BytesToInt16(response.AryData, 3) / 10f,
                };
            }
            return res;
        }

        /// <summary>
        /// 获取GPI触发相关规则
        /// </summary>
        /// <param name="rule">out规则<see cref="GpiInventoryRule"/></param>
        /// <returns>错误码</returns>
        public int GetGpiInventoryRule(out GpiInventoryRule rule) {
            rule = null;
            int res = ProcessCmd(Cmd.GET_GPI_INV_RULE);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // Byte 2 packs both edges, start in the high nibble and end in the low one, so
                // 0x12 gives start 1 and end 2. Delay and work time are four-byte values at 3 and
                // 7.
                rule = new GpiInventoryRule {
                    StartGPI = (GPI)data[0],
                    EndGPI = (GPI)data[1],
                    StartEvent = (Level)(data[2] >> 4),
                    EndEvent = (Level)(data[2] & 0x0F),
                    DelayTime = Utils.BytesToInt32(data, 3),
                    WorkTime = Utils.BytesToInt32(data, 7)
                };
            }

            return res;
        }

        /// <summary>
        /// 获取整机工作模式
        /// </summary>
        /// <param name="info">out信息<see cref="ReaderWorkModeInfo"/></param>
        /// <returns>错误码</returns>
        public int GetReaderWorkMode(out ReaderWorkModeInfo info) {
            info = null;
            int res = ProcessCmd(Cmd.GET_READER_WORK_MODE);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                // index walks the payload: six header bytes give the port, the mode and the
                // lengths of the variable-length fields that follow.
                int index = 0;
                info = new ReaderWorkModeInfo {
                    Port = (TransferType)data[index++],
                    WorkMode = (ReaderWorkMode)data[index++],
                    PrefixLen = data[index++],
                    SuffixLen = data[index++],
                    SeparatorLen = data[index++],
                    NoTagLen = data[index++]
                };
                // Continue mode reads prefix, suffix, separator and no-tag text by those lengths,
                // then a four-byte cycle time. Trigger mode reads the same fields, then GPIs,
                // packed events, send mode, delay and work time. Other modes keep only the header.
                // The separator is decoded as hex and the other texts as ASCII.
                switch (info.WorkMode) {
                    case ReaderWorkMode.MODE_CONTINUE:
                    info.Prefix = Utils.BytesToASCII(data, index, info.PrefixLen);
                    index += info.PrefixLen;
                    info.Suffix = Utils.BytesToASCII(data, index, info.SuffixLen);
                    index += info.SuffixLen;
                    info.Separator = Utils.BytesToHexString(data, index, info.SeparatorLen);
                    index += info.SeparatorLen;
                    info.NoTagInfo = Utils.BytesToASCII(data, index, info.NoTagLen);
                    index += info.NoTagLen;
                    info.CycleTime = Utils.BytesToInt32(data, index);
                    break;
                    case ReaderWorkMode.MODE_TRIGGER:
                    info.Prefix = Utils.BytesToASCII(data, index, info.PrefixLen);
                    index += info.PrefixLen;
                    info.Suffix = Utils.BytesToASCII(data, index, info.SuffixLen);
                    index += info.SuffixLen;
                    info.Separator = Utils.BytesToHexString(data, index, info.SeparatorLen);
                    index += info.SeparatorLen;
                    info.NoTagInfo = Utils.BytesToASCII(data, index, info.NoTagLen);
                    index += info.NoTagLen;
                    info.StartGPI = (GPI)data[index++];
                    info.EndGPI = (GPI)data[index++];
                    // One byte carries both events, start in the high nibble and end in the low
                    // one; index moves past it only on the second read.
                    info.StartEvent = (Level)(data[index] >> 4);
                    info.EndEvent = (Level)(data[index++] & 0x0F);
                    info.SendMode = (SendMode)data[index++];
                    info.DelayTime = Utils.BytesToInt32(data, index);
                    index += 4;
                    info.WorkTime = Utils.BytesToInt32(data, index);
                    break;
                    default:
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// 获取GPO工作模式配置
        /// </summary>
        /// <param name="info">out配置信息<see cref="GPOWorkModelInfo"/></param>
        /// <returns>错误码</returns>
        public int GetGPOWorkModel(out GPOWorkModelInfo info) {
            info = null;
            int res = ProcessCmd(Cmd.GET_GPO_WORK_MODE);
            if (res == ErrorCode.SUCCESS) {
                DataPacket response;
                if (!Responses.TryDequeue(out response)) {
                    return ErrorCode.RESULT_EMPTY;
                }
                byte[] data = response.AryData;
                int index = 0;
                info = new GPOWorkModelInfo {
                    WorkModel = (GPOWorkModel)data[index++],
                };
                // Layout: mode at 0, first GPO number at 1 with a four-byte time at 2, second GPO
                // number at 6 with a time at 7. The last byte holds both levels, the high nibble
                // for the read-tag GPO and the low nibble for the no-tag GPO.
                GPOControl control1 = new GPOControl {
                    No = (GPO)data[index++],
                    WorkTime = Utils.BytesToInt32(data, index),
                    Level = (Level)(data[data.Length - 1] >> 4),
                };
                index += 4;
                GPOControl control2 = new GPOControl {
                    No = (GPO)data[index++],
                    WorkTime = Utils.BytesToInt32(data, index),
                    Level = (Level)(data[data.Length - 1] & 0x0F),
                };
                info.ReadTag = control1;
                info.NoTag = control2;
            }
            return res;
        }

        public int ProcessCmd(Cmd cmd, bool response = true) {
            // Commands without parameters still send a one-byte zero payload.
            return ProcessCmd(cmd, new byte[] { 0x00 }, response);
        }
        /// <summary>
        /// 处理命令
        /// 完成组包，发送，解析接收包
        /// </summary>
        /// <param name="cmd">命令<see cref="Cmd"/></param>
        /// <returns>错误码</returns>
        public int ProcessCmd(Cmd cmd, byte[] data, bool resp = true) {
            // Every command except CONNECT needs an established connection.
            if (cmd != Cmd.CONNECT && !IsConnected)
                return ErrorCode.DISCONNECTED;
            // One command in flight at a time, so RequestCmd and the single signal of @event
            // cannot be mixed up between callers.
            lock (_lock) {
                RequestCmd = cmd;

                DataPacket packet = new DataPacket((byte)cmd, data);
                Handle.SendData(packet.AryTranData);
                OriginalSendCallback?.Invoke(packet.AryTranData);
                // Waits up to Timeout ms, 4000 by default, for AnalyzeExtractData to queue a reply
                // with the same command byte.
                if (@event.WaitOne(Timeout)) {
                    RequestCmd = Cmd.None;
                    // Peek leaves the packet in place: with resp true, a successful reply stays
                    // queued for the caller to decode.
                    DataPacket temp = Responses.Peek();
                    if (temp != null) {
                        if (temp.State == 0) {
                            if (!resp) {
                                Responses.Dequeue();
                            }
                            return ErrorCode.SUCCESS;
                        }
                        else {
                            // A nonzero state is returned as the device's error code, read from
                            // the first two payload bytes, and the packet is removed.
                            DataPacket response = Responses.Dequeue();
                            return Utils.BytesToInt16(response.AryData, 0);
                        }
                    }
                    else {
                        return ErrorCode.CMD_ERROR;
                    }
                }
                else {
                    RequestCmd = Cmd.None;
                    return ErrorCode.TIMEOUT;
                }
            }
        }
        /// <summary>
        /// Sends without waiting, used to start the tag search and to answer heartbeats: there is
        /// no lock and no reply check, and nothing is sent while disconnected.
        /// </summary>
        private void SendData(Cmd cmd, byte[] data) {
            DataPacket packet = new DataPacket((byte)cmd, data);
            if (IsConnected) {
                Handle.SendData(packet.AryTranData);
                OriginalSendCallback?.Invoke(packet.AryTranData);
            }
        }
        #endregion

        #region "Process Response"

        /// <summary>
        /// 处理接收收据
        /// </summary>
        /// <param name="bytes">接收到的原始数据</param>
        private void ProcessReceive(byte[] bytes) {
            // Frames can arrive split or joined in any way, so bytes left from the last call are
            // put in front of the new ones before scanning.
            byte[] mergeBytes = bytes;
            if (mUnprocessedBytes != null) {
                mergeBytes = Utils.MergeBytes(mUnprocessedBytes, bytes);
            }

            int packetMinLength = 7;
            int mergeLength = mergeBytes.Length;
            int i = 0;

            while (i < mergeLength) {
                // Bytes before a head byte are skipped one by one.
                if (mergeBytes[i] == (int)BytesVal.DATA_HEAD) {
                    // Before the connection is up, a head byte followed by another head byte is
                    // skipped, so the second one is tried as the frame start.
                    if (!IsConnected && (i + 1 < mergeLength)
                        && mergeBytes[i + 1] == (int)BytesVal.DATA_HEAD) {
                        i++;
                        continue;
                    }

                    // A frame needs at least 7 bytes from its head; fewer are saved and completed
                    // by the next call.
                    if (i + packetMinLength > mergeLength) {
                        SaveUnprocessedData(mergeBytes, i);
                        return;
                    }
                    // Byte 1 gives the length of everything after itself, so the frame spans
                    // length+2 bytes: a length of 10 means 12 bytes.
                    int length = mergeBytes[i + 1] & 0xFF;
                    int totalByteCount = length + 2;
                    if (i + totalByteCount > mergeLength) {
                        SaveUnprocessedData(mergeBytes, i);
                        return;
                    }

                    byte[] extractData = new byte[totalByteCount];
                    Buffer.BlockCopy(mergeBytes, i, extractData, 0, totalByteCount);
                    int res = AnalyzeExtractData(extractData);

                    // A frame that fails its checksum moves the scan on by only one byte, so a
                    // head byte inside it can start the next try.
                    if (res != 0) {
                        i++;
                        continue;
                    }
                    i += totalByteCount;
                }
                else {
                    i++;
                }
            }
            // Reached only when the whole buffer was consumed, so no earlier tail is kept.
            mUnprocessedBytes = null;
        }

        /// <summary>
        /// 保存为处理的数据
        /// </summary>
        /// <param name="mergeBytes">原始数据</param>
        /// <param name="index">起始点</param>
        private void SaveUnprocessedData(byte[] mergeBytes, int index) {
            // Keeps the tail from the head byte on; when the head is at 0, the whole merged array
            // is kept as it is.
            if (index > 0) {
                mUnprocessedBytes = new byte[mergeBytes.Length - index];
                Array.Copy(mergeBytes, index, mUnprocessedBytes, 0, mUnprocessedBytes.Length);
            }
            else {
                mUnprocessedBytes = mergeBytes;
            }
        }

        /// <summary>
        /// 解析提取出来的完整数据
        /// </summary>
        /// <param name="extractData">提取的数据</param>
        /// <returns></returns>
        private int AnalyzeExtractData(byte[] extractData) {
            // Reported before the checksum test, so onReceive also sees frames that are then
            // discarded.
            OriginalReceiveCallback?.Invoke(extractData);
            if (!Utils.VerifyChecksum(extractData)) {
                Console.WriteLine("Packet checksum check failed! ");
                return -1;
            }

            DataPacket response = new DataPacket(extractData);
            // Unsolicited packet types go straight to their handlers and never to Responses; any
            // other packet counts as a reply only if it matches RequestCmd, and then wakes
            // ProcessCmd.
            switch (response.Cmd) {
                case (int)Cmd.CUSTOM_INVENTORY:
                case (int)Cmd.INVENTORY:
                ProcessInventory(response);
                break;
                case (int)Cmd.INLAY_READ:
                ProcessInlayRead(response);
                break;
                case (int)Cmd.SEARCH_TAG:
                ProcessSearchTag(response);
                break;
                case (int)Cmd.TRIGGER_INVENTORY:
                ProcessTriggerInventory(response);
                break;
                case (int)Cmd.TRIGGER_EVENT:
                ProcessTriggerEvent(response);
                break;
                case (int)Cmd.HEARTBEAT:
                ProcessHeartbeat(response);
                break;
                case (int)Cmd.GPI_EVENT:
                case (int)Cmd.EXTEND_GPI_EVENT:
                ProcessGpiEvent(response);
                break;
                default:
                if (response.Cmd == (byte)RequestCmd) {
                    Responses.Enqueue(response);
                    @event.Set();
                }
                break;
            }

            return 0;
        }

        /// <summary>
        /// 处理标签数据
        /// </summary>
        /// <param name="response">标签数据包<see cref="DataPacket"/></param>
        private void ProcessInventory(DataPacket response) {
            // Payload: timestamp at 0, antenna at 4, signed RSSI in hundredths at 5, EPC length at
            // 7 and EPC from 8, then TID length at 8+epcLen and the TID. If the length is exactly
            // 17+epcLen+tidLen, eight more bytes hold a four-byte frequency and two phase values.
            // A decode error, such as a truncated packet, is swallowed and gives no callback.
            try {
                byte[] data = response.AryData;
                if (data.Length > 9) {
                    InventoryCallbackEventArgs tagData = new InventoryCallbackEventArgs {
                        Timestamp = Utils.BytesToInt32(data, 0),
                        Ant = data[4],
                        Rssi = Utils.Bytes2SignInt(data, 5) / 100.0f,
                    };
                    int epcLen = data[7];
                    if (epcLen > 0) {
                        byte[] epc = new byte[epcLen];
                        Buffer.BlockCopy(data, 8, epc, 0, epcLen);
                        tagData.Epc = Utils.BytesToHexString(epc, 0, epcLen);
                    }
                    int tidLen = data[8 + epcLen];
                    if (tidLen > 0) {
                        byte[] tid = new byte[tidLen];
                        Buffer.BlockCopy(data, 9 + epcLen, tid, 0, tidLen);
                        tagData.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                    }
                    if (17 + epcLen + tidLen == data.Length) {
                        tagData.Frequency = Utils.BytesToInt32(data, data.Length - 8);
                        // Raw phase is multiplied by 0.087 and rounded to two places: a raw 1000
                        // gives 87.
                        float phaseBegin = Utils.BytesToInt16(data, data.Length - 4) * 0.087f;
                        tagData.PhaseBegin = (float)Math.Round(phaseBegin, 2);
                        float phaseEnd = Utils.BytesToInt16(data, data.Length - 2) * 0.087f;
                        tagData.PhaseEnd = (float)Math.Round(phaseEnd, 2);
                    }

                    TagDataCallback?.Invoke(tagData);
                }
            }
            catch { }
        }

        /// <summary>
        /// 处理巡检数据
        /// </summary>
        /// <param name="response">巡检数据包<see cref="DataPacket"/></param>
        private void ProcessInlayRead(DataPacket response) {
            // Same layout shifted by one byte, since byte 0 is a type byte, so the optional
            // frequency and phase tail is present at length 18+epcLen+tidLen.
            try {
                byte[] data = response.AryData;
                if (data.Length > 10) {
                    InventoryCallbackEventArgs tagData = new InventoryCallbackEventArgs {
                        Timestamp = Utils.BytesToInt32(data, 1),
                        Ant = data[5],
                        Rssi = Utils.Bytes2SignInt(data, 6) / 100.0f,
                    };
                    int epcLen = data[8];
                    if (epcLen > 0) {
                        byte[] epc = new byte[epcLen];
                        Buffer.BlockCopy(data, 9, epc, 0, epcLen);
                        tagData.Epc = Utils.BytesToHexString(epc, 0, epcLen);
                    }
                    int tidLen = data[9 + epcLen];
                    if (tidLen > 0) {
                        byte[] tid = new byte[tidLen];
                        Buffer.BlockCopy(data, 10 + epcLen, tid, 0, tidLen);
                        // The second field always goes to Data, and it is also reported as Tid
                        // only when byte 0 is 0x02.
                        if(data[0]==0x02)
                            tagData.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                        tagData.Data = Utils.BytesToHexString(tid, 0, tidLen);
                    }
                    if (18 + epcLen + tidLen == data.Length) {
                        tagData.Frequency = Utils.BytesToInt32(data, data.Length - 8);
                        float phaseBegin = Utils.BytesToInt16(data, data.Length - 4) * 0.087f;
                        tagData.PhaseBegin = (float)Math.Round(phaseBegin, 2);
                        float phaseEnd = Utils.BytesToInt16(data, data.Length - 2) * 0.087f;
                        tagData.PhaseEnd = (float)Math.Round(phaseEnd, 2);
                    }

                    TagDataCallback?.Invoke(tagData);
                }
            }
            catch { }
        }

        /// <summary>
        /// State 0 packets carry a found tag with a two-byte power in front, which puts the other
        /// fields two bytes later than in plain inventory. Any other state means the search ended,
        /// so the flags are cleared and the callback gets State false.
        /// </summary>
        private void ProcessSearchTag(DataPacket response) {
            try {
                if (response.State == 0) {
                    byte[] data = response.AryData;
                    if (data.Length > 11) {
                        SearchTagCallbackEventArgs args = new SearchTagCallbackEventArgs() {
                            Power = Utils.BytesToInt16(data, 0),
                            Timestamp = Utils.BytesToInt32(data, 2),
                            Ant = data[6],
                            Rssi = Utils.Bytes2SignInt(data, 7) / 100.0f
                        };
                        int epcLen = data[9];
                        if (epcLen > 0) {
                            byte[] epc = new byte[epcLen];
                            Buffer.BlockCopy(data, 10, epc, 0, epcLen);
                            args.Epc = Utils.BytesToHexString(epc, 0, epcLen);
                        }
                        int tidLen = data[10 + epcLen];
                        if (tidLen > 0) {
                            byte[] tid = new byte[tidLen];
                            Buffer.BlockCopy(data, 11 + epcLen, tid, 0, tidLen);
                            args.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                        }
                        if (19 + epcLen + tidLen == data.Length) {
                            args.Frequency = Utils.BytesToInt32(data, data.Length - 8);
                            float phaseBegin = Utils.BytesToInt16(data, data.Length - 4) * 0.087f;
                            args.PhaseBegin = (float)Math.Round(phaseBegin, 2);
                            float phaseEnd = Utils.BytesToInt16(data, data.Length - 2) * 0.087f;
                            args.PhaseEnd = (float)Math.Round(phaseEnd, 2);
                        }
                        SearchTagCallback?.Invoke(args);
                    }
                }
                else {
                    IsReading = false;
                    IsSearchTag = false;
                    SearchTagCallback?.Invoke(new SearchTagCallbackEventArgs() { State = false });
                }
            }
            catch { }
        }

        /// <summary>
        /// 处理外部触发标签数据
        /// </summary>
        /// <param name="response">外部触发标签数据包<see cref="DataPacket"/></param>
        private void ProcessTriggerInventory(DataPacket response) {
            try {
                byte[] data = response.AryData;
                // Tag fields start at offset 3 here; a nonzero state goes to TriggerEventCallback
                // instead, with the GPI number reduced by one and a two-byte code at 3.
                if (response.State == 0) {
                    if (data.Length > 12) {
                        InventoryCallbackEventArgs tagData = new InventoryCallbackEventArgs {
                            Timestamp = Utils.BytesToInt32(data, 3),
                            Ant = data[7],
                            Rssi = Utils.Bytes2SignInt(data, 8) / 100.0f,
                        };
                        int epcLen = data[10];
                        if (epcLen > 0) {
                            byte[] epc = new byte[epcLen];
                            Buffer.BlockCopy(data, 11, epc, 0, epcLen);
                            tagData.Epc = Utils.BytesToHexString(epc, 0, epcLen);
                        }
                        int tidLen = data[11 + epcLen];
                        if (tidLen > 0) {
                            byte[] tid = new byte[tidLen];
                            Buffer.BlockCopy(data, 12 + epcLen, tid, 0, tidLen);
                            tagData.Tid = Utils.BytesToHexString(tid, 0, tidLen);
                        }
                        if (20 + epcLen + tidLen == data.Length) {
                            tagData.Frequency = Utils.BytesToInt32(data, data.Length - 8);
                            float phaseBegin = Utils.BytesToInt16(data, data.Length - 4) * 0.087f;
                            tagData.PhaseBegin = (float)Math.Round(phaseBegin, 2);
                            float phaseEnd = Utils.BytesToInt16(data, data.Length - 2) * 0.087f;
                            tagData.PhaseEnd = (float)Math.Round(phaseEnd, 2);
                        }
                        TagDataCallback?.Invoke(tagData);
                    }
                }
                else {
                    TriggerEventCallback?.Invoke(new TriggerEventCallbackEventArgs() {
                        Gpi = (GPI)(data[0] - 1),
                        Code = Utils.BytesToInt16(data, 3),
                        State = false
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Needs four bytes: GPI number reduced by one (1 becomes 0), an event byte, and a two-byte
        /// timeout at 2; shorter packets are dropped without a callback.
        /// </summary>
        private void ProcessTriggerEvent(DataPacket response) {
            if (response.AryData == null || response.AryData.Length < 4) {
                return;
            }
            TriggerEventCallbackEventArgs args = new TriggerEventCallbackEventArgs {
                Gpi = (GPI)(response.AryData[0] - 1),
                Event = (TriggerEvent)response.AryData[1],
                Timeout = Utils.BytesToInt16(response.AryData, 2)
            };
            TriggerEventCallback?.Invoke(args);
        }

        /// <summary>
        /// 处理心跳
        /// </summary>
        /// <param name="response">心跳包<see cref="DataPacket"/></param>
        private void ProcessHeartbeat(DataPacket response) {
            // A type byte and a four-byte value; anything shorter is ignored.
            if (response.AryData == null || response.AryData.Length < 5) {
                return;
            }
            HeartbeatCallbackEventArgs args = new HeartbeatCallbackEventArgs {
                Type = response.AryData[0],
                Data = Utils.BytesToInt32(response.AryData, 1)
            };
            HeartbeatCallback?.Invoke(args);
            // Type 1 is answered with a type-1 heartbeat carrying zero data, sent after the
            // callback has run and without waiting for a reply.
            if (args.Type == 1 && IsConnected) {
                SendData(Cmd.HEARTBEAT, new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00 });
            }
        }

        /// <summary>
        /// 处理Gpi事件
        /// </summary>
        /// <param name="response">gpi事件包<see cref="DataPacket"/></param>
        private void ProcessGpiEvent(DataPacket response) {
            if (response.AryData == null || response.AryData.Length < 2) {
                return;
            }
            // Byte 0 is the event and byte 1 the GPI number, the reverse of the order in which the
            // args list them.
            GpiEventCallbackEventArgs args = new GpiEventCallbackEventArgs {
                No = response.AryData[1],
                Event = (Event)response.AryData[0]
            };
            GpiEventCallback?.Invoke(args);
        }
        #endregion
    }
}
