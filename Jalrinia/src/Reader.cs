/*
 * Translates typed reader settings and tag operations into byte payloads and hands them to one
 * shared ResultProcess, which performs the exchange and returns an int status code that every
 * public method passes back unchanged. Most setters follow the same pattern: allocate a fixed or
 * length-derived byte array, write enum values as single bytes, write numbers through
 * Utils.Int16Tobytes or Utils.Int32Tobytes at fixed offsets, and call ProcessCmd with a Cmd value.
 * Getters, connection handling and inventory start and stop delegate straight to the process
 * object. Asynchronous results reach callers through five events, which the constructor wires to
 * the process's callbacks and re-raises with this Reader as sender.
 */
namespace Jalrinia
{
    using Jalrinia.Data.Config;
    using Config = Jalrinia.Data.Config;
    using Jalrinia.Data;
    using Jalrinia.Util;
    using System;

    public class Reader
    {
        /// <summary>
        /// Created once in the constructor and used for every call, so connection state, reading
        /// state, timeout and callbacks all live in this one object.
        /// </summary>
        private readonly ResultProcess process;

        /// <summary>
        /// Raised only from the private Process*Callback forwarders below; with no subscriber the
        /// null-conditional invoke drops the notification.
        /// </summary>
        public event InventoryHandler InventoryCallback;
        public event HeartbeatHandler HeartbeatCallback;
        public event GpiEventHandler GpiEventCallback;
        public event SearchTagHandler SearchTagCallback;
        public event TriggerEventHandler TriggerEventCallback;

        /// <summary>
        /// Both flags are read straight from the process object, so they reflect its state rather
        /// than anything tracked in this class.
        /// </summary>
        public bool IsConnected => process.IsConnected;
        public bool IsReading => process.IsReading;

        /// <summary>
        /// Passes the value straight to the process object and reads it back from there; this class
        /// keeps no copy.
        /// </summary>
        public int Timeout
        {
            get => process.Timeout;
            set => process.Timeout = value;
        }

        /// <summary>
        /// Each lambda registered here routes one process callback into the matching event, so
        /// subscribers see this Reader as sender instead of the process object.
        /// </summary>
        public Reader()
        {
            process = new ResultProcess();
            process.SetTagDataCallback((args) => ProcessTagDataCallback(args));
            process.SetHeartbeatCallback((args) => ProcessHeartbeatCallback(args));
            process.SetGpiEventCallback((args) => ProcessGpiEventCallback(args));
            process.SetSearchTagCallback((args) => ProcessSearchTagCallback(args));
            process.SetTriggerEventCallback((args) => ProcessTriggerEventCallback(args));
        }

        private void ProcessTagDataCallback(InventoryCallbackEventArgs args) { InventoryCallback?.Invoke(this, args); }
        private void ProcessHeartbeatCallback(HeartbeatCallbackEventArgs args) { HeartbeatCallback?.Invoke(this, args); }
        private void ProcessGpiEventCallback(GpiEventCallbackEventArgs args) { GpiEventCallback?.Invoke(this, args); }
        private void ProcessSearchTagCallback(SearchTagCallbackEventArgs args) { SearchTagCallback?.Invoke(this, args); }
        private void ProcessTriggerEventCallback(TriggerEventCallbackEventArgs args) { TriggerEventCallback?.Invoke(this, args); }

        /// <summary>
        /// Hands both byte hooks straight to the process object; this class neither calls nor wraps
        /// them.
        /// </summary>
        public void SetOriginalDataCallback(Action<byte[]> onSend, Action<byte[]> onReceive) =>
            process.SetOriginalDataCallback(onSend, onReceive);

        public int Connect(IConnectHandle handle) => process.Connect(handle);
        public int Disconnect() => process.Disconnect();

        public int GetVersion(out VersionInfo version) => process.GetVersion(out version);
        public int SetAntConfig(AntConfig config) => process.SetAntConfig(config);
        public int GetAntConfig(int antId, out AntConfig config) => process.GetAntConfig(antId, out config);

        /// <summary>
        /// Builds a 5-byte SET_MODULE_CONFIG payload whose layout after the type byte depends on
        /// the type: heartbeat puts 16-bit Data at bytes 1–2 and Option at byte 4, leaving byte 3
        /// zero; HID flag puts Data at byte 3 and Option at byte 4, leaving bytes 1–2 zero; any
        /// other type puts Option as a 32-bit value at bytes 1–4 and ignores Data.
        /// </summary>
        public int SetModuleInfo(ModuleInfo info)
        {
            var cmdData = new byte[5];
            cmdData[0] = (byte)info.Type;
            if (info.Type == ModuleSettingType.TYPE_HEARTBEAT)
            {
                cmdData[4] = (byte)info.Option;
                // Only two bytes of Data are sent here, so the value must fit in 16 bits to arrive
                // intact.
                Buffer.BlockCopy(Utils.Int16Tobytes(info.Data), 0, cmdData, 1, 2);
            }
            else if (info.Type == ModuleSettingType.TYPE_HID_FLAG)
            {
                cmdData[3] = (byte)info.Data;
                cmdData[4] = (byte)info.Option; 
            }
            else
            {
                Buffer.BlockCopy(Utils.Int32Tobytes(info.Option), 0, cmdData, 1, 4);
            }
            return process.ProcessCmd(Cmd.SET_MODULE_CONFIG, cmdData, false);
        }

        /// <summary>
        /// Power is scaled by 100 before encoding, e.g. 30 becomes 3000 in bytes 1–4 of the
        /// TYPE_WRITE_POWER payload.
        /// </summary>
        public int SetWritePower(int power)
        {
            var cmdData = new byte[] { (byte)ModuleSettingType.TYPE_WRITE_POWER, 0, 0, 0, 0 };
            Buffer.BlockCopy(Utils.Int32Tobytes(power * 100), 0, cmdData, 1, 4);
            return process.ProcessCmd(Cmd.SET_MODULE_CONFIG, cmdData, false);
        }

        /// <summary>
        /// Maps the five supported baud rates to codes 0–4; a value that already is 0–4 passes
        /// through as a code, and any other value above 4 returns PARAM_ERROR without sending
        /// anything.
        /// </summary>
        public int SetBaud(int baud)
        {
            if (baud == 115200)
            {
                baud = 0;
            }
            else if (baud == 230400)
            {
                baud = 1;
            }
            else if (baud == 460800)
            {
                baud = 2;
            }
            else if (baud == 921600)
            {
                baud = 3;
            }
            else if (baud == 1000000)
            {
                baud = 4;
            }
            if (baud > 4)
            {
                return ErrorCode.PARAM_ERROR;
            }

            // The code sits in the last byte; bytes 1–3 stay zero.
            var cmdData = new byte[5]
            {
                (byte)ModuleSettingType.TYPE_BAUD, 0, 0, 0, (byte)baud
            };
            return process.ProcessCmd(Cmd.SET_MODULE_CONFIG, cmdData, false);
        }

        /// <summary>
        /// The percentage is sent as-is as a 32-bit value in bytes 1–4, with no range check here.
        /// </summary>
        public int SetDutyCycle(int percent)
        {
            var cmdData = new byte[5] { (byte)ModuleSettingType.TYPE_DUTY_CYCLE_TIME_PERT, 0, 0, 0, 0 };
            Buffer.BlockCopy(Utils.Int32Tobytes(percent), 0, cmdData, 1, 4);
            return process.ProcessCmd(Cmd.SET_MODULE_CONFIG, cmdData, false);
        }

        public int GetModuleInfo(ModuleSettingType type, out ModuleInfo info) => process.GetModuleInfo(type, out info);
        public int GetWritePower(out int power) => process.GetWritePower(out power);
        public int GetBaud(out int baud) => process.GetBaud(out baud);
        public int GetDutyCycle(out int percent) => process.GetDutyCycle(out percent);
        
        /// <summary>
        /// Each Q field is cast to one byte in the order type, init, max, min, so values above 255
        /// lose their high bits.
        /// </summary>
        public int SetQ(QValue value)
        {
            var cmdData = new byte[4] { (byte)value.Type, (byte)value.Init, (byte)value.Max, (byte)value.Min };
            return process.ProcessCmd(Cmd.SET_Q, cmdData, false);
        }

        public int GetQ(out QValue value) => process.GetQ(out value);

        /// <summary>
        /// Three one-byte fields in the order select, session, target.
        /// </summary>
        public int SetQuery(Query query)
        {
            var cmdData = new byte[3] { (byte)query.Select, (byte)query.Session, (byte)query.Target };
            return process.ProcessCmd(Cmd.SET_QUERY, cmdData, false);
        }

        public int GetQuery(out Query query) => process.GetQuery(out query);

        public int SetFastId(bool enable) => process.SetFastId(enable);
        public int GetFastId(out bool enable) => process.GetFastId(out enable);
        public int SetTagConfig(bool fastId, bool focus) => process.SetTagConfig(fastId, focus);
        public int GetTagConfig(out bool fastId, out bool focus) => process.GetTagConfig(out fastId, out focus);
        public int GetHardwareInfo(out HardwareInfo info) => process.GetHardwareInfo(out info);

        /// <summary>
        /// Sent with no payload through the two-argument ProcessCmd overload.
        /// </summary>
        public int Reset() => process.ProcessCmd(Cmd.RESET, false);

        /// <summary>
        /// Builds a Frequency with only Region set and sends it through SetFrequency, so every
        /// other Frequency field goes with its default value.
        /// </summary>
        public int SetRegion(Region region)
        {
            Frequency frequency = new Frequency() { Region = region };
            return SetFrequency(frequency);
        }

        public int GetRegion(out Region region) => process.GetRegion(out region);
        public int SetFrequency(Frequency frequency) => process.SetFrequency(frequency);
        public int GetFrequency(out Frequency frequency) => process.GetFrequency(out frequency);

        /// <summary>
        /// The payload is a fixed leading byte 0x07 followed by the mode as a 16-bit value at bytes
        /// 1–2.
        /// </summary>
        public int SetRFMode(RFMode mode)
        {
            var cmdData = new byte[3] { 0x07, 0, 0 };
            Buffer.BlockCopy(Utils.Int16Tobytes((int)mode), 0, cmdData, 1, 2);

            return process.ProcessCmd(Cmd.SET_RF_MODE, cmdData, false);
        }

        public int GetRFMode(out RFMode mode) => process.GetRFMode(out mode);
        public int GetRFMode(out ChipType type, out RFMode mode) => process.GetRFMode(out type, out mode);

        /// <summary>
        /// 6-byte payload: power as 16 bits at bytes 0–1, frequency as 32 bits at bytes 2–5; CwOff
        /// stops it with an empty command.
        /// </summary>
        public int CwOn(int power, int frequency)
        {
            var cmdData = new byte[6];
            Buffer.BlockCopy(Utils.Int16Tobytes(power), 0, cmdData, 0, 2);
            Buffer.BlockCopy(Utils.Int32Tobytes(frequency), 0, cmdData, 2, 4);
            return process.ProcessCmd(Cmd.CW_ON, cmdData, false);
        }

        public int CwOff() => process.ProcessCmd(Cmd.CW_OFF, false);

        /// <summary>
        /// Same 6-byte layout as CwOn, sent with PRBS_ON and stopped by PrbsOff.
        /// </summary>
        public int PrbsOn(int power, int frequency)
        {
            var cmdData = new byte[6];
            Buffer.BlockCopy(Utils.Int16Tobytes(power), 0, cmdData, 0, 2);
            Buffer.BlockCopy(Utils.Int32Tobytes(frequency), 0, cmdData, 2, 4);
            return process.ProcessCmd(Cmd.PRBS_ON, cmdData, false);
        }

        public int PrbsOff() => process.ProcessCmd(Cmd.PRBS_OFF, false);

        /// <summary>
        /// The threshold is scaled by 100 and truncated toward zero before 16-bit encoding, e.g.
        /// -65.5 becomes -6550 in bytes 1–2, with the enable flag in byte 0.
        /// </summary>
        public int SetRssiFilter(bool enable, float rssi)
        {
            var cmdData = new byte[3];
            cmdData[0] = (byte)(enable ? 1 : 0);
            Buffer.BlockCopy(Utils.Int16Tobytes((int)(rssi * 100)), 0, cmdData, 1, 2);
            return process.ProcessCmd(Cmd.SET_RSSI_FILTER, cmdData, false);
        }

        public int GetRssiFilter(out bool enable, out float rssi) => process.GetRssiFilter(out enable, out rssi);

        public int SetLowPower(bool enable)
        {
            // The payload is a single byte, 1 for enable and 0 for disable.
            return process.ProcessCmd(Cmd.SET_LOW_POWER_MODE, new byte[] { (byte)(enable ? 1 : 0)}, false);
        }

        /// <summary>
        /// Four one-byte fields in the order min cycle, max cycle, min count, max count.
        /// </summary>
        public int SetDynamicQ(DynamicQConfig config)
        {
            var cmdData = new byte[4] { (byte)config.MinCycle, (byte)config.MaxCycle, (byte)config.MinCount, (byte)config.MaxCount };
            return process.ProcessCmd(Cmd.SET_DYNAMIC_Q, cmdData, false);
        }

        public int GetDynamicQ(out DynamicQConfig config) => process.GetDynamicQ(out config);

        public int StartInventory() => process.StartInventory();

        public int StopInventory() => process.StopInventory();

        /// <summary>
        /// Uses the same 9-byte access layout as ReadTag: 4 password bytes from an 8-digit hex
        /// string, memory bank, 16-bit word address, 16-bit word length.
        /// </summary>
        public int StartInlayRead(InventoryConfig config)
        {
            var cmdData = new byte[9];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData, 5, 2);
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData, 7, 2);

            return process.StartInlayRead(cmdData);
        }

        public int StopInlayRead() => process.StopInlayRead();

        /// <summary>
        /// 13-byte payload: power (2 bytes), frequency (4), action, antenna id, tag maximum (1 byte
        /// each), timeout (4); results arrive through SearchTagCallback.
        /// </summary>
        public int StartSearchTag(SearchConfig config)
        {
            var cmdData = new byte[13];
            Buffer.BlockCopy(Utils.Int16Tobytes(config.Power), 0, cmdData, 0, 2);
            Buffer.BlockCopy(Utils.Int32Tobytes(config.Frequency), 0, cmdData, 2, 4);
            cmdData[6] = (byte)config.Action;
            cmdData[7] = (byte)config.AntId;
            cmdData[8] = (byte)config.TagMax;
            Buffer.BlockCopy(Utils.Int32Tobytes(config.Timeout), 0, cmdData, 9, 4);

            return process.StartSearchTag(cmdData);
        }
        
        public int StopSearchTag() => process.StopSearchTag();

        public int StartTriggerInventory(TriggerInventoryConfig config)
        {
            // Only GPI_0 and GPI_1 are accepted; any other input returns NOT_SUPPORT before
            // anything is sent.
            if (config.Gpi != Config.GPI.GPI_0 && config.Gpi != Config.GPI.GPI_1)
            {
                return ErrorCode.NOT_SUPPORT;
            }

            var cmdData = new byte[13];
            // The input number goes out one-based, so GPI_0 is sent as 1; SetGpi and GetGpi use
            // the same offset, while the Ex variants send the enum value unchanged.
            cmdData[0] = (byte)(config.Gpi + 1);
            // Layout after the input byte: mode, power (2 bytes), frequency (4), data (1), timeout
            // (4), for 13 bytes in total.
            cmdData[1] = (byte)config.Mode;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.Power), 0, cmdData, 2, 2);
            Buffer.BlockCopy(Utils.Int32Tobytes(config.Frequency), 0, cmdData, 4, 4);
            cmdData[8] = (byte)config.Data;
            Buffer.BlockCopy(Utils.Int32Tobytes(config.Timeout), 0, cmdData, 9, 4);

            return process.StartTriggerInventory(cmdData);
        }

        public int StopTriggerInventory() => process.StopTriggerInventory();

        /// <summary>
        /// 11-byte payload: start input, end input, packed event byte, then delay time and work
        /// time as 32-bit values at bytes 3 and 7.
        /// </summary>
        public int SetGpiInventoryRule(GpiInventoryRule rule)
        {
            var cmdData = new byte[11];
            cmdData[0] = (byte)rule.StartGPI;
            cmdData[1] = (byte)rule.EndGPI;
            // The start event goes in the high nibble and the end event in the low nibble, e.g.
            // start 1 and end 2 give 0x12, so each must be below 16.
            cmdData[2] = (byte)((byte)rule.StartEvent << 4 | (byte)rule.EndEvent);
            Buffer.BlockCopy(Utils.Int32Tobytes(rule.DelayTime), 0, cmdData, 3, 4);
            Buffer.BlockCopy(Utils.Int32Tobytes(rule.WorkTime), 0, cmdData, 7, 4);

            return process.ProcessCmd(Cmd.SET_GPI_INV_RULE, cmdData, false);
        }

        public int GetGpiInventoryRule(out GpiInventoryRule rule) => process.GetGpiInventoryRule(out rule);

        public int StartCustomInventory(CustomInventoryConfig config) => process.StartCustomInventory(config);

        public int StopCustomInventory() => process.StopCustomInventory();

        public int StartWeakTagInventory(int power, int population) => process.StartWeakTagInventory(power, population);

        /// <summary>
        /// The weak, multi, few and fast inventory modes are all stopped through the same
        /// StopSpecialTagInventory call.
        /// </summary>
        public int StopWeakTagInventory() => process.StopSpecialTagInventory();

        public int StartMultiTagInventory(int power, int population) => process.StartMultiTagInventory(power, population);

        public int StopMultiTagInventory() => process.StopSpecialTagInventory();

        public int StartFewTagInventory(int power) => process.StartFewTagInventory(power);

        public int StopFewTagInventory() => process.StopSpecialTagInventory();

        public int StartFastInventory(int power, int population) => process.StartFastInventory(power, population);

        public int StopFastInventory() => process.StopSpecialTagInventory();

        /// <summary>
        /// The payload needs exactly four password bytes; the data read back is returned as a
        /// string through strData by the process object.
        /// </summary>
        public int ReadTag(ReadConfig config, out string strData)
        {
            var cmdData = new byte[9];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData, 5, 2);
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData, 7, 2);

            return process.ReadTag(cmdData, out strData);
        }

        /// <summary>
        /// Each word is two bytes, or four hex digits, so Data needs at least WordLength × 4
        /// characters, e.g. WordLength 3 needs 12 hex digits and yields a 15-byte payload; the
        /// password must be exactly 8 hex digits.
        /// </summary>
        public int WriteTag(WriteConfig config)
        {
            if (config.Password.Length != 8 || config.Data.Length < config.WordLength << 2)
            {
                return ErrorCode.PARAM_ERROR;
            }

            // Only the first WordLength × 2 bytes of the decoded Data are copied, so extra hex
            // digits are ignored.
            int dataLen = config.WordLength << 1;
            var cmdData = new byte[9 + dataLen];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData, 5, 2);
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData, 7, 2);
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Data), 0, cmdData, 9, dataLen);

            return process.ProcessCmd(Cmd.WRITE_TAG, cmdData, false);
        }

        /// <summary>
        /// 7-byte payload: 4 password bytes, then memory bank, password type and lock type as
        /// single bytes.
        /// </summary>
        public int LockTag(LockConfig config)
        {
            var cmdData = new byte[7];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            cmdData[5] = (byte)config.PasswordType;
            cmdData[6] = (byte)config.LockType;

            return process.ProcessCmd(Cmd.LOCK_TAG, cmdData, false);
        }

        /// <summary>
        /// The decoded password bytes are the whole payload; no length check is made here, unlike
        /// the write methods.
        /// </summary>
        public int KillTag(string password) => process.ProcessCmd(Cmd.KILL_TAG, Utils.HexStringToBytes(password), false);

        /// <summary>
        /// Data is a hex string, so its byte count is half its length, e.g. "E2801234" gives 4
        /// bytes and a 10-byte payload with the truncation flag last at index 9.
        /// </summary>
        public int SelectTag(SelectConfig config)
        {
            int dataLen = config.Data.Length >> 1;
            var cmdData = new byte[6 + dataLen];
            cmdData[0] = (byte)config.Target;
            cmdData[1] = (byte)config.Action;
            cmdData[2] = (byte)config.MemBank;
            // For the EPC bank the address is shifted by 4 before sending, e.g. Address 2 goes out
            // as 6; other banks send it unchanged.
            cmdData[3] = (byte)(config.Address + (config.MemBank == Config.MemBank.EPC ? 4 : 0));
            // A Length of 0 means "use the mask's byte count", so callers can leave it unset and
            // get dataLen.
            cmdData[4] = config.Length == 0 ? (byte)dataLen : (byte)config.Length;
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Data), 0, cmdData, 5, dataLen);
            cmdData[5 + dataLen] = (byte)config.Truncation;

            return process.ProcessCmd(Cmd.SELECT_TAG, cmdData, false);
        }

        public int SetSelectMode(Select mode) => process.ProcessCmd(Cmd.SET_SELECT_MODE, new byte[] { (byte)mode }, false);

        /// <summary>
        /// Same checks and layout as WriteTag plus one trailing WriteType byte, so the payload is
        /// 10 + WordLength × 2 bytes; on a parameter error tag is set to null.
        /// </summary>
        public int WriteTagAdvance(WriteConfig config, out OperationTag tag)
        {
            if (config.Password.Length != 8 || config.Data.Length < config.WordLength << 2)
            {
                tag = null;
                return ErrorCode.PARAM_ERROR;
            }

            int dataLen = config.WordLength << 1;
            var cmdData = new byte[10 + dataLen];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData, 5, 2);
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData, 7, 2);
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Data), 0, cmdData, 9, dataLen);
            cmdData[9 + dataLen] = (byte)config.WriteType;

            return process.WriteTagAdvance(cmdData, out tag);
        }

        /// <summary>
        /// Same payload as WriteTag, but sent through WriteTagBlock so the operated tag is returned
        /// through tag.
        /// </summary>
        public int WriteTagBlock(WriteConfig config, out OperationTag tag)
        {
            if (config.Password.Length != 8 || config.Data.Length < config.WordLength << 2)
            {
                tag = null;
                return ErrorCode.PARAM_ERROR;
            }

            int dataLen = config.WordLength << 1;
            var cmdData = new byte[9 + dataLen];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData, 5, 2);
            Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData, 7, 2);
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Data), 0, cmdData, 9, dataLen);

            return process.WriteTagBlock(cmdData, out tag);
        }

        /// <summary>
        /// Two steps: a LOCK_TAG command carrying only the password and memory bank, with bytes 5–6
        /// left zero, then, only if that returned 0, the same payload WriteTagAdvance builds; a
        /// nonzero lock result is returned as-is and tag stays null.
        /// </summary>
        public int WriteTagForce(WriteConfig config, out OperationTag tag)
        {
            tag = null;

            if (config.Password.Length != 8 || config.Data.Length < config.WordLength << 2)
            {
                return ErrorCode.PARAM_ERROR;
            }

            var cmdData = new byte[7];
            Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData, 0, 4);
            cmdData[4] = (byte)config.MemBank;
            int ret = process.ProcessCmd(Cmd.LOCK_TAG, cmdData, false);

            if (ret == 0)
            {
                int dataLen = config.WordLength << 1;
                var cmdData2 = new byte[10 + dataLen];
                Buffer.BlockCopy(Utils.HexStringToBytes(config.Password), 0, cmdData2, 0, 4);
                cmdData2[4] = (byte)config.MemBank;
                Buffer.BlockCopy(Utils.Int16Tobytes(config.WordAddress), 0, cmdData2, 5, 2);
                Buffer.BlockCopy(Utils.Int16Tobytes(config.WordLength), 0, cmdData2, 7, 2);
                Buffer.BlockCopy(Utils.HexStringToBytes(config.Data), 0, cmdData2, 9, dataLen);
                cmdData2[9 + dataLen] = (byte)config.WriteType;

                return process.WriteTagAdvance(cmdData2, out tag);
            }
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Starts from a fixed 9-byte template and overwrites bytes 1–8 with the given settings;
        /// byte 0 is never changed, entries beyond the eighth are ignored, and unsupplied positions
        /// keep their template values.
        /// </summary>
        public int SetGpio(byte[] settings)
        {
            byte[] cmdData = { 8, 16, 0, 0, 16, 16, 16, 16, 16 };
            for (int i = 0; i < settings.Length; i++)
            {
                if (i < cmdData.Length - 1)
                {
                    cmdData[i + 1] = settings[i];
                }
            }

            return process.ProcessCmd(Cmd.SET_GPIO, cmdData, false);
        }

        /// <summary>
        /// Sends the input number one-based, as SetGpi does.
        /// </summary>
        public int GetGpi(GPI gpi, out GpioInfo info) => process.GetGpi(new byte[] { (byte)(gpi + 1) }, out info);

        public int SetGpo(GPO gpo, Level value)
        {
            // Values above GPO_5 return NOT_SUPPORT; the switch then maps each output to its own
            // wire code, so GPO_1 is sent as 0 while GPO_0 is sent as 3.
            if ((int)gpo > 5)
            {
                return ErrorCode.NOT_SUPPORT;
            }

            var cmdData = new byte[2];
            switch (gpo)
            {
                case GPO.GPO_0:
                    cmdData[0] = 3;
                    break;
                case GPO.GPO_1:
                    cmdData[0] = 0;
                    break;
                case GPO.GPO_2:
                    cmdData[0] = 4;
                    break;
                case GPO.GPO_3:
                    cmdData[0] = 5;
                    break;
                case GPO.GPO_4:
                    cmdData[0] = 6;
                    break;
                case GPO.GPO_5:
                    cmdData[0] = 7;
                    break;
            }
            // The level goes in the second byte after the mapped output code.
            cmdData[1] = (byte)value;

            return process.ProcessCmd(Cmd.SET_GPO, cmdData, false);
        }

        public int SetGpi(GPI gpi, GpiSetting setting)
        {
            if (gpi == GPI.GPI_0 || gpi == GPI.GPI_1)
            {
                return process.ProcessCmd(Cmd.SET_GPI, new byte[] { (byte)(gpi + 1), (byte)setting }, false);
            }
            else
            {
                return ErrorCode.NOT_SUPPORT;
            }
        }

        /// <summary>
        /// Reads the current extended settings first, overlays up to 8 supplied entries on each
        /// array, and sends both merged, so a null or short array leaves the remaining positions at
        /// their current values.
        /// </summary>
        public int SetGpioEx(GpiSetting[] gpis, Level[] gpos)
        {
            int ret = GetGpioEx(out var settings, out var values);
            // Any failure of the read becomes GET_PARAM_ERROR, so the original code from GetGpioEx
            // is not passed on and nothing is written.
            if (ret != ErrorCode.SUCCESS)
            {
                return ErrorCode.GET_PARAM_ERROR;
            }

            if (gpis != null)
            {
                var setting = new byte[gpis.Length];
                for (int i = 0; i < gpis.Length; i++)
                {
                    setting[i] = (byte)gpis[i];
                }

                Buffer.BlockCopy(setting, 0, settings, 0, Math.Min(setting.Length, 8));
            }

            if (gpos != null)
            {
                var value = new byte[gpos.Length];
                for (int i = 0; i < gpos.Length; i++)
                {
                    value[i] = (byte)gpos[i];
                }

                Buffer.BlockCopy(value, 0, values, 0, Math.Min(value.Length, 8));
            }

            // Settings come first and output values second in the merged payload.
            return process.ProcessCmd(Cmd.SET_EXTEND_GPIO, Utils.MergeBytes(settings, values), false);
        }

        public int GetGpioEx(out byte[] gpis, out byte[] gpos) => process.GetGpioEx(out gpis, out gpos);

        public int SendHeartbeatEx() => process.ProcessCmd(Cmd.EXTEND_HEARTBEAT, false);

        public int SetLed(LedConfig config)
        {
            // Action and the three colour bytes are followed by two zero bytes, giving a 6-byte
            // payload.
            var cmdData = new byte[] { (byte)config.Action, config.Red, config.Green, config.Blue, 0, 0 };
            return process.ProcessCmd(Cmd.SET_EXTEND_LED, cmdData, false);
        }

        /// <summary>
        /// Unlike GetGpi, the input number is sent without the one-based offset.
        /// </summary>
        public int GetGpiEx(GPI gpi, out GpioInfo info) => process.GetGpiEx(new byte[] { (byte)gpi }, out info);
        public int SetGpoEx(GPO gpo, Level value) => process.ProcessCmd(Cmd.SET_EXTEND_GPO, new byte[] { (byte)gpo, (byte)value }, false);
        public int SetGpiEx(GPI gpi, GpiSetting setting) => process.ProcessCmd(Cmd.SET_EXTEND_GPI, new byte[] { (byte)gpi, (byte)setting }, false);
        /// <summary>
        /// Both this and SetProtocolEx send a leading zero byte before the value.
        /// </summary>
        public int SetAddressEx(byte address) => process.ProcessCmd(Cmd.SET_EXTEND_ADDRESS, new byte[] { 0, address }, false);
        public int SetProtocolEx(Protocol protocol) => process.ProcessCmd(Cmd.SET_EXTEND_PROTOCOL, new byte[] { 0, (byte)protocol }, false);
        public int GetConfigEx(out ConfigEx config) => process.GetConfigEx(out config);

        /// <summary>
        /// The 32-bit Option fills bytes 1–4 after the setting type.
        /// </summary>
        public int SetBoardInfoEx(BoardInfo info)
        {
            var cmdData = new byte[] { (byte)info.Type, 0, 0, 0, 0 };
            Buffer.BlockCopy(Utils.Int32Tobytes(info.Option), 0, cmdData, 1, 4);
            return process.ProcessCmd(Cmd.SET_EXTEND_INFO, cmdData, false);
        }

        /// <summary>
        /// Copies exactly the first 4 bytes of data into bytes 1–4, so data must hold at least 4
        /// bytes.
        /// </summary>
        public int SetBoardInfoEx(byte setting, byte[] data)
        {
            var cmdData = new byte[] { setting, 0, 0, 0, 0 };
            Buffer.BlockCopy(data, 0, cmdData, 1, 4);
            return process.ProcessCmd(Cmd.SET_EXTEND_INFO, cmdData, false);
        }

        public int GetBoardInfoEx(byte setting, out byte[] data) => process.GetBoardInfoEx(setting, out data);
        public int GetBoardInfoEx(BoardSettingType setting, out BoardInfo info) => process.GetBoardInfoEx(setting, out info);
        
        /// <summary>
        /// 7-byte payload: antenna byte, power as 16 bits at bytes 1–2, frequency as 32 bits at
        /// bytes 3–6.
        /// </summary>
        public int GetReturnLoss(CarrierWave wave, out ReturnLoss loss)
        {
            var cmdData = new byte[] {(byte)wave.Ant, 0, 0, 0, 0, 0, 0};
            Buffer.BlockCopy(Utils.Int16Tobytes(wave.Power), 0, cmdData, 1, 2);
            Buffer.BlockCopy(Utils.Int32Tobytes(wave.Frequency), 0, cmdData, 3, 4);
            return process.GetReturnLoss(cmdData, out loss);
        }
        
        /// <summary>
        /// Builds a payload with a 6-byte header and a mode-specific tail; the four length fields
        /// come from the *Len properties, not from the strings, and decide both the header values
        /// and how many bytes of each string are copied.
        /// </summary>
        public int SetReaderWorkMode(ReaderWorkModeInfo info)
        {
            byte[] cmdData;
            switch (info.WorkMode)
            {
                case ReaderWorkMode.MODE_CONTINUE:
                {
                    // Continuous mode: prefix, suffix, separator and no-tag text follow the
                    // header, then a 32-bit cycle time, e.g. lengths 2, 2, 1, 0 give 6 + 5 + 4 =
                    // 15 bytes with the cycle time at offset 11.
                    int len = 6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen + 4;
                    cmdData = new byte[len];
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.Prefix), 0, cmdData, 6, info.PrefixLen);
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.Suffix), 0, cmdData, 6+info.PrefixLen, info.SuffixLen);
                    // The separator is decoded as hex while prefix, suffix and no-tag text are
                    // taken as ASCII.
                    Buffer.BlockCopy(Utils.HexStringToBytes(info.Separator), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen, info.SeparatorLen);
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.NoTagInfo), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen, info.NoTagLen); 
                    Buffer.BlockCopy(Utils.Int32Tobytes(info.CycleTime), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen+ info.SeparatorLen+info.NoTagLen, 4); 
                    break;
                }
                case ReaderWorkMode.MODE_TRIGGER:
                {
                    // Trigger mode appends 12 bytes after the variable fields: start input, end
                    // input, packed event byte, send mode, then delay time and work time as 32-bit
                    // values.
                    int len = 6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen + 12;
                    cmdData = new byte[len];
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.Prefix), 0, cmdData, 6, info.PrefixLen);
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.Suffix), 0, cmdData, 6+info.PrefixLen, info.SuffixLen);
                    Buffer.BlockCopy(Utils.HexStringToBytes(info.Separator), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen, info.SeparatorLen);
                    Buffer.BlockCopy(Utils.ASCIIToBytes(info.NoTagInfo), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen, info.NoTagLen);
                    cmdData[6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen] = (byte)info.StartGPI;
                    cmdData[6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen + 1] = (byte)info.EndGPI;
                    // Start event in the high nibble and end event in the low nibble, as in
                    // SetGpiInventoryRule.
                    cmdData[6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen + 2] = (byte)((byte)info.StartEvent << 4 | (byte)info.EndEvent);
                    cmdData[6 + info.PrefixLen + info.SuffixLen + info.SeparatorLen + info.NoTagLen + 3] = (byte)info.SendMode;
                    Buffer.BlockCopy(Utils.Int32Tobytes(info.DelayTime), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen+ info.SeparatorLen+info.NoTagLen +4, 4); 
                    Buffer.BlockCopy(Utils.Int32Tobytes(info.WorkTime), 0, cmdData, 6 + info.PrefixLen + info.SuffixLen+ info.SeparatorLen+info.NoTagLen +8, 4);
                    break;
                }
                // Any other mode sends 10 bytes: the header written below and four zero bytes.
                default:
                    cmdData = new byte[10];
                    break;
            }
            
            // The header is written last so it applies to every branch, including the default one.
            cmdData[0] = (byte)info.Port;
            cmdData[1] = (byte)info.WorkMode;
            cmdData[2] = (byte)info.PrefixLen;
            cmdData[3] = (byte)info.SuffixLen;
            cmdData[4] = (byte)info.SeparatorLen;
            cmdData[5] = (byte)info.NoTagLen;

            return process.ProcessCmd(Cmd.SET_READER_WORK_MODE, cmdData, false);
        }

        public int GetReaderWorkMode(out ReaderWorkModeInfo info) => process.GetReaderWorkMode(out info);
        
        /// <summary>
        /// 12-byte payload: work mode, then the read-tag output number and 32-bit time, the no-tag
        /// output number and 32-bit time, and a final byte with the read-tag level in the high
        /// nibble and the no-tag level in the low nibble.
        /// </summary>
        public int SetGPOWorkMode(GPOWorkModelInfo info)
        {
            var cmdData = new byte[12];
            cmdData[0] = (byte)info.WorkModel;
            cmdData[1] = (byte)info.ReadTag.No;
            Buffer.BlockCopy(Utils.Int32Tobytes(info.ReadTag.WorkTime), 0, cmdData, 2, 4);
            cmdData[6] = (byte)info.NoTag.No;
            Buffer.BlockCopy(Utils.Int32Tobytes(info.NoTag.WorkTime), 0, cmdData, 7, 4);
            cmdData[11] = (byte)((byte)info.ReadTag.Level << 4 | (byte)info.NoTag.Level);

            return process.ProcessCmd(Cmd.SET_GPO_WORK_MODE, cmdData, false);
        }

        public int GetGPOWorkModel(out GPOWorkModelInfo info) => process.GetGPOWorkModel(out info);
        
        /// <summary>
        /// Sends an arbitrary command byte and payload unchanged through the same path as the typed
        /// setters; the byte is cast to Config.Cmd without a range check.
        /// </summary>
        public int ProcessCmd(byte cmd, byte[] data) => process.ProcessCmd((Config.Cmd)cmd, data, false);
        
        public int GetProductInfo(out ProductInfo info) => process.GetProductInfo(out info);

        /// <summary>
        /// Each event handler receives the Reader as sender and the argument object supplied by the
        /// process callback.
        /// </summary>
        public delegate void InventoryHandler(object sender, InventoryCallbackEventArgs args);
        public delegate void HeartbeatHandler(object sender, HeartbeatCallbackEventArgs args);
        public delegate void GpiEventHandler(object sender, GpiEventCallbackEventArgs args);
        public delegate void SearchTagHandler(object sender, SearchTagCallbackEventArgs args);
        public delegate void TriggerEventHandler(object sender, TriggerEventCallbackEventArgs args);
    }
}
