/*
 * Holds the data objects passed between a reader API and its callers. There are request settings
 * for read, write, lock, select, search, inventory, GPIO, GPO and LED operations; result objects
 * for tags, versions, hardware and products; and argument objects for inventory, search, trigger,
 * heartbeat and GPI callbacks. Most types are property bags with defaults and a ToString override
 * that prints their values in the form "Name(Field = value, ...)" for logging. DataPacket is the
 * type with real logic. Two of its constructors assemble an outgoing frame from a command byte and
 * optional data, and the third splits a received frame back into the same fields.
 */
using Jalrinia.Data.Config;
using System;

namespace Jalrinia.Data
{
    /// <summary>
    /// Describes an LED request as an action plus red, green and blue levels. Each level is a byte,
    /// so it is limited to 0–255.
    /// </summary>
    public class LedConfig
    {
        public LedAction Action { get; set; }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }

        public override string ToString()
        {
            return $"LedConfig(Action = {Action.ToString()}, Red = {Red}, Green = {Green}, Blue = {Blue})";
        }
    }

    /// <summary>
    /// With no changes, this locks the EPC bank using the access password, and the password is a
    /// string of eight '0' characters.
    /// </summary>
    public class LockConfig
    {
        public string Password { get; set; } = "00000000";

        public MemBank MemBank { get; set; } = MemBank.EPC;

        public PasswordType PasswordType { get; set; } = PasswordType.ACCESS;

        /// <summary>
        /// LOCK_ALL (0xFF) sits outside the 0–3 range of the other lock types.
        /// </summary>
        public LockType LockType { get; set; } = LockType.LOCK;

        public override string ToString()
        {
            return $"LockConfig(Password = {Password}, MemBank = {MemBank.ToString()}, PasswordType = {PasswordType.ToString()}, LockType = {LockType.ToString()})";
        }
    }

    /// <summary>
    /// Describes one tag seen during an operation. PC, EPC and TID are kept as strings.
    /// </summary>
    public class OperationTag
    {
        public long Timestamp { get; set; }

        public int Ant { get; set; }

        public float Rssi { get; set; }

        public string PC { get; set; }

        public string Epc { get; set; }

        public string Tid { get; set; }

        public override string ToString()
        {
            return $"OperationTag(Timestamp = {Timestamp}, Ant = {Ant}, Rssi = {Rssi},PC = {PC}, Epc = {Epc}, Tid = {Tid})";
        }

    }
    /// <summary>
    /// A new instance has ProductType MODULE, because MODULE is the enum's zero value.
    /// </summary>
    public class ProductInfo
    {
        public ProductType ProductType { get; set; }
        public int SerialNo { get; set; }
        public string Reserve { get; set; }
        public string Model { get; set; }

        public override string ToString()
        {
            return $"ProductInfo(ProductType = {ProductType.ToString()}, SerialNo = {SerialNo}, Reserve = {Reserve}, Model = {Model})";
        }
    }

    /// <summary>
    /// The backing fields carry the defaults SELECT_ALL, S0 and AB. Each property reads and writes
    /// its field directly, with no checks.
    /// </summary>
    public class Query
    {
        private Config.Select select = Config.Select.SELECT_ALL;

        private Config.Session session = Config.Session.S0;

        private Config.Target target = Config.Target.AB;

        public Config.Select Select { get => select; set => select = value; }
        public Config.Session Session { get => session; set => session = value; }
        public Config.Target Target { get => target; set => target = value; }

        public override string ToString()
        {
            return $"Query(Select = {Select.ToString()}, Session = {Session.ToString()}, Target = {Target.ToString()})";
        }
    }

    /// <summary>
    /// 数据包体结构
    /// </summary>
    public class DataPacket
    {
        /// <summary>
        /// 数据包包头
        /// </summary>
        public byte Head { get; set; } = 0xA0;

        /// <summary>
        /// 数据长度，字节数(包括地址、状态、命令、数据和校验，不包括包头和 LEN)
        /// </summary>
        public byte Len { get; set; } = 0x05;

        /// <summary>
        /// 读写器地址
        /// </summary>
        public byte Address { get; set; } = 0xFF;

        /// <summary>
        ///  状态参数
        /// </summary>
        public byte State { get; set; } = 0x00;

        /// <summary>
        /// 命令操作码
        /// </summary>
        public byte Cmd { get; set; }

        /// <summary>
        /// 校验码，检验范围Len+cmd+Data
        /// </summary>
        public byte Check { get; set; }

        /// <summary>
        /// 命令数据
        /// </summary>
        public byte[] AryTranData { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] AryData { get; set; } = new byte[0];

        /// <summary>
        /// 初始化命令包
        /// </summary>
        /// <param name="cmd"></param>
        public DataPacket(byte cmd)
        {
            // Builds a frame for a command that has no parameters, keeping the default head 0xA0,
            // Len 5, broadcast address 0xFF and state 0.
            this.Cmd = cmd;
            // The frame has seven bytes: head, Len, address, state, command, one data slot and
            // check. Index 5 is never written, so it stays 0x00. The frame therefore matches the
            // byte-array constructor given a single zero data byte, while AryData keeps its empty
            // default.
            this.AryTranData = new byte[7];
            this.AryTranData[0] = this.Head;
            this.AryTranData[1] = this.Len;
            this.AryTranData[2] = this.Address;
            this.AryTranData[3] = this.State;
            this.AryTranData[4] = this.Cmd;
            // The checksum must be computed only after bytes 0–5 are set, because it is taken over
            // the assembled array. It is written to index 6, the last byte.
            this.Check = Util.Utils.CheckSum(AryTranData, 0, 6);
            this.AryTranData[6] = this.Check;
        }

        /// <summary>
        /// 初始化命令包
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="bytes"></param>
        public DataPacket(byte cmd, byte[] bytes)
        {
            // Len counts address, state, command, data and check, which is the data length plus 4.
            // For 2 data bytes, Len is 6. The byte cast keeps only the low 8 bits, so 252 data
            // bytes give Len 0. A null array throws here.
            this.Len = (byte)(bytes.Length + 4);
            this.Cmd = cmd;
            // The total length is the data length plus 6 (head, Len, address, state, command,
            // check). For 2 data bytes this is 8.
            this.AryTranData = new byte[bytes.Length + 6];
            this.AryTranData[0] = this.Head;
            this.AryTranData[1] = this.Len;
            this.AryTranData[2] = this.Address;
            this.AryTranData[3] = this.State;
            this.AryTranData[4] = this.Cmd;
            // AryData keeps the caller's array reference, while the BlockCopy below copies the
            // bytes into the frame. Changing the caller's array later changes AryData but not
            // AryTranData.
            this.AryData = bytes;
            // Data starts at index 5, right after the command byte.
            Buffer.BlockCopy(bytes, 0, AryTranData, 5, bytes.Length);
            // The check is computed after the data copy and stored in the last slot. For 2 data
            // bytes the frame is [A0, 06, FF, 00, cmd, d0, d1, chk], with the check at index 7.
            this.Check = Util.Utils.CheckSum(AryTranData, 0, bytes.Length + 5);
            this.AryTranData[bytes.Length + 5] = this.Check;
        }

        /// <summary>
        /// 初始化命令包
        /// </summary>
        /// <param name="btAryTranData"></param>
        public DataPacket(byte[] btAryTranData)
        {
            // Parses a received frame by storing the same array reference and reading each field
            // from its fixed position. The checksum is not recomputed here.
            this.AryTranData = btAryTranData;
            this.Head = btAryTranData[0];
            this.Len = btAryTranData[1];
            this.Address = btAryTranData[2];
            this.State = btAryTranData[3];
            this.Cmd = btAryTranData[4];
            // The data length comes from the array length, not from the Len byte: the total minus
            // 6. An 8-byte frame yields 2 data bytes, taken from indices 5 and 6. A frame under 6
            // bytes throws at this allocation or at an earlier index.
            this.AryData = new byte[btAryTranData.Length - 6];
            Buffer.BlockCopy(btAryTranData, 5, AryData, 0, AryData.Length);
            // The check is always read from the final byte, whatever the Len byte says.
            this.Check = btAryTranData[btAryTranData.Length - 1];
        }

    }

    /// <summary>
    /// A new instance reports TYPE_UNKNOWN for the chip type, because that member is the enum's
    /// zero value.
    /// </summary>
    public class HardwareInfo
    {
        public int Pcba { get; set; }
        public ChipType Type { get; set; }
        public string HardwareId { get; set; }
        public int MaxPower { get; set; }

        public override string ToString()
        {
            return $"HardwareInfo(Pcba = {Pcba}, Type = {Type.ToString()}, HardwareId = {HardwareId}, MaxPower = {MaxPower})";
        }
    }

    /// <summary>
    /// Pairs a module setting type with an option and an integer value. The same shape is used for
    /// settings that are only read and for settings that are written.
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// 设置类型
        /// </summary>
        public ModuleSettingType Type { get; set; }
        
        /// <summary>
        /// 设置选项
        /// </summary>
        public int Option { get; set; }
        
        /// <summary>
        /// 数据
        /// </summary>
        public int Data { get; set; }

        public override string ToString()
        {
            return $"ModuleInfo(Type = {Type.ToString()}, Option = {Option}, Data = {Data})";
        }
    }

    /// <summary>
    /// Q defaults to DYNAMIC (the enum's zero value), Init 5, Max 9 and Min 0. No ordering between
    /// Min, Init and Max is checked here.
    /// </summary>
    public class QValue
    {
        private QType type;
        private int init = 5;
        private int max = 9;
        private int min;

        public QType Type { get => type; set => type = value; }
        public int Init { get => init; set => init = value; }
        public int Max { get => max; set => max = value; }
        public int Min { get => min; set => min = value; }

        public override string ToString()
        {
            return $"QValue(Type = {Type.ToString()}, Init = {Init}, Max = {Max}, Min = {Min})";
        }
    }

    /// <summary>
    /// The defaults read the EPC bank from word 2 for 6 words. In EPC Gen2 memory, words 0–1 of
    /// that bank hold the CRC and PC, so this is the 96-bit EPC.
    /// </summary>
    public class ReadConfig
    {
        public string Password { get; set; } = "00000000";

        public MemBank MemBank { get; set; } = MemBank.EPC;

        public int WordAddress { get; set; } = 2;

        public int WordLength { get; set; } = 6;

        public override string ToString()
        {
            return $"ReadConfig(Password = {Password}, MemBank = {MemBank.ToString()}, WordAddress = {WordAddress}, WordLength = {WordLength})";
        }
    }

    /// <summary>
    /// Holds a voltage standing wave ratio (VSWR) and a loss value as floats.
    /// </summary>
    public class ReturnLoss
    {
        public float VSWR { get; set; }

        public float Loss { get; set; }

        public override string ToString()
        {
            return $"ReturnLoss(VSWR = {VSWR}, Loss = {Loss})";
        }
    }

    /// <summary>
    /// With no changes, a search does a single action on antenna 0 with Power 2500, at most 1 tag
    /// and Timeout 100.
    /// </summary>
    public class SearchConfig
    {
        public int Power { get; set; } = 2500;

        public int Frequency { get; set; }

        public SearchAction Action { get; set; } = SearchAction.Single;

        public int AntId { get; set; }

        public int TagMax { get; set; } = 1;

        public int Timeout { get; set; } = 100;

        public override string ToString()
        {
            return $"SearchConfig(Power = {Power}, Frequency = {Frequency}, Action = {Action.ToString()}, AntId = {AntId}, TagMax = {TagMax}, Timeout = {Timeout})";
        }
    }

    /// <summary>
    /// State starts as true, so a callback built without setting it reports success.
    /// </summary>
    public class SearchTagCallbackEventArgs
    {
        public bool State { get; set; } = true;
        public int Power { get; set; }

        public long Timestamp { get; set; }

        public int Ant { get; set; }

        public float Rssi { get; set; }

        public string Epc { get; set; }

        public string Tid { get; set; }

        public int Frequency { get; set; }

        public float PhaseBegin { get; set; }

        public float PhaseEnd { get; set; }

        public override string ToString()
        {
            return $"SearchTag(Power = {Power}, Timestamp = {Timestamp}, Ant = {Ant}, Rssi = {Rssi}, Epc = {Epc}, Tid = {Tid}, State = {State}, Frequency = {Frequency}, PhaseBegin = {PhaseBegin}, PhaseEnd = {PhaseEnd})";
        }
    }

    /// <summary>
    /// Defaults select on the EPC bank with target SL and Action000. Data is null until set.
    /// </summary>
    public class SelectConfig
    {
        public SelectTarget Target { get; set; } = SelectTarget.SL;

        public SelectAction Action { get; set; } = SelectAction.Action000;

        public MemBank MemBank { get; set; } = MemBank.EPC;

        public int Address { get; set; }

        public int Length { get; set; }

        public string Data { get; set; }

        public int Truncation { get; set; }

        public override string ToString()
        {
            // The "\n" puts Data on its own line in logs, since the selection data can be long.
            return $"SelectConfig(Target = {Target.ToString()}, Action = {Action.ToString()}, MemBank = {MemBank.ToString()}, Address = {Address}, Length = {Length}, \nData = {Data}, Truncation = {Truncation})";
        }
    }

    /// <summary>
    /// State starts as true. Event is printed through string interpolation rather than an explicit
    /// ToString, which gives the same text.
    /// </summary>
    public class TriggerEventCallbackEventArgs
    {
        public bool State { get; set; } = true;

        public GPI Gpi { get; set; }

        public TriggerEvent Event { get; set; }

        public int Timeout { get; set; }

        public int Code { get; set; }

        public override string ToString()
        {
            return $"TriggerEvent(Gpi = {Gpi.ToString()}, Event = {Event}, Timeout = {Timeout}, Code = {Code}, State = {State})";
        }
    }

    /// <summary>
    /// Defaults trigger on GPI_0 in DEFAULT mode with Power 2500, reporting EPC only.
    /// </summary>
    public class TriggerInventoryConfig
    {
        public GPI Gpi { get; set; } = GPI.GPI_0;

        public TriggerMode Mode { get; set; } = TriggerMode.DEFAULT;

        public int Power { get; set; } = 2500;

        public int Frequency { get; set; }

        public Content Data { get; set; } = Content.EPC;

        public int Timeout { get; set; }

        public override string ToString()
        {
            return $"TriggerInventoryConfig(Gpi = {Gpi.ToString()}, Mode = {Mode.ToString()}, Power = {Power}, Frequency = {Frequency}, Data = {Data.ToString()}, Timeout = {Timeout})";
        }

    }

    /// <summary>
    /// The three versions are separate strings, printed as they were set.
    /// </summary>
    public class VersionInfo
    {
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public string SoftwareVersion { get; set; }

        public override string ToString()
        {
            return $"VersionInfo(FirmwareVersion = {FirmwareVersion}, HardwareVersion = {HardwareVersion}, SoftwareVersion = {SoftwareVersion})";
        }
    }

    /// <summary>
    /// A new antenna config is enabled with DwellTime 1000, but its Power and Cycles are 0 until
    /// set.
    /// </summary>
    public class AntConfig
    {
        public int AntId { get; set; }

        public int Power { get; set; }

        public int DwellTime { get; set; } = 1000;

        public bool Enable { get; set; } = true;

        public int Cycles { get; set; }

        public override string ToString()
        {
            return $"AntConfig(AntId = {AntId}, Power = {Power}, DwellTime = {DwellTime}, Cycles = {Cycles}, Enable = {Enable})";
        }
    }


    /// <summary>
    /// Data carries the extra bank content next to the EPC and TID. Phase is a begin/end pair.
    /// </summary>
    public class InventoryCallbackEventArgs
    {
        public long Timestamp { get; set; }

        public int Ant { get; set; }

        public float Rssi { get; set; }

        public string Epc { get; set; }

        public string Tid { get; set; }

        public string Data { get; set; }

        public int Frequency { get; set; }

        public float PhaseBegin { get; set; }

        public float PhaseEnd { get; set; }

        public override string ToString()
        {
            return $"InventoryData(Timestamp = {Timestamp}, Ant = {Ant}, Rssi = {Rssi}, Epc = {Epc}, Tid = {Tid}, Data = {Data}, Frequency = {Frequency}, PhaseBegin = {PhaseBegin}, PhaseEnd = {PhaseEnd})";
        }
    }

    /// <summary>
    /// The defaults describe the RS232 port in default work mode, with empty prefix and suffix,
    /// "0D0A" as separator and "notag" as the no-tag text.
    /// </summary>
    public class ReaderWorkModeInfo
    {
        public TransferType Port { get; set; } = TransferType.RS232;

        public ReaderWorkMode WorkMode { get; set; } = ReaderWorkMode.MODE_DEFAULT;

        public int PrefixLen { get; set; }

        public int SuffixLen { get; set; }

        public int SeparatorLen { get; set; }

        public int NoTagLen { get; set; }

        public string Prefix { get; set; } = "";

        public string Suffix { get; set; } = "";

        public string Separator { get; set; } = "0D0A";

        public string NoTagInfo { get; set; } = "notag";

        /// <summary>
        /// The trigger-mode defaults start on GPI_0 going high and end on GPI_1 going high, the
        /// same as GpiInventoryRule.
        /// </summary>
        public GPI StartGPI { get; set; } = GPI.GPI_0;

        public GPI EndGPI { get; set; } = GPI.GPI_1;

        public Level StartEvent { get; set; } = Level.HIGH;

        public Level EndEvent { get; set; } = Level.HIGH;

        public int CycleTime { get; set; }

        public int DelayTime { get; set; }

        public int WorkTime { get; set; }

        public SendMode SendMode { get; set; }

        public override string ToString()
        {
            // What gets printed depends on the mode. MODE_CONTINUE adds the framing strings and
            // CycleTime. MODE_TRIGGER adds the framing strings plus the GPI rule, DelayTime,
            // WorkTime and SendMode, but not CycleTime. Any other value, MODE_DEFAULT included,
            // prints only the port, the mode and the four lengths.
            switch (WorkMode)
            {
                case ReaderWorkMode.MODE_CONTINUE: return $"ReaderWorkModeInfo(Port = {Port.ToString()}, WorkMode = {WorkMode.ToString()}, PrefixLen = {PrefixLen}, SuffixLen = {SuffixLen}, SeparatorLen = {SeparatorLen}, NoTagLen = {NoTagLen}, Prefix = {Prefix}, Suffix = {Suffix}, Separator = {Separator}, NoTagInfo = {NoTagInfo}, CycleTime = {CycleTime})";
                case ReaderWorkMode.MODE_TRIGGER: return $"ReaderWorkModeInfo(Port = {Port.ToString()}, WorkMode = {WorkMode.ToString()}, PrefixLen = {PrefixLen}, SuffixLen = {SuffixLen}, SeparatorLen = {SeparatorLen}, NoTagLen = {NoTagLen}, Prefix = {Prefix}, Suffix = {Suffix}, Separator = {Separator}, NoTagInfo = {NoTagInfo}, StartGPI = {StartGPI.ToString()}, EndGPI = {EndGPI.ToString()}, StartEvent = {StartEvent.ToString()}, EndEvent = {EndEvent.ToString()}, DelayTime = {DelayTime}, WorkTime = {WorkTime}, SendMode = {SendMode.ToString()})";
                default: return $"ReaderWorkModeInfo(Port = {Port.ToString()}, WorkMode = {WorkMode.ToString()}, PrefixLen = {PrefixLen}, SuffixLen = {SuffixLen}, SeparatorLen = {SeparatorLen}, NoTagLen = {NoTagLen})";
            }
        }
    }

    /// <summary>
    /// Uses the same EPC-word defaults as ReadConfig (word 2, 6 words). Data is null until set.
    /// </summary>
    public class WriteConfig
    {
        public string Password { get; set; } = "00000000";

        public MemBank MemBank { get; set; } = MemBank.EPC;

        public int WordAddress { get; set; } = 2;

        public int WordLength { get; set; } = 6;

        public string Data { get; set; }

        public WriteType WriteType { get; set; } = WriteType.WRITE_ONLY_UPDATE_NON_GS1;

        public override string ToString()
        {
            return $"WriteConfig(Password = {Password}, MemBank = {MemBank.ToString()}, WordAddress = {WordAddress}, WordLength = {WordLength}, Data = {Data}, WriteType = {WriteType.ToString()})";
        }
    }

    /// <summary>
    /// With only Region set, the other fields go out as 0.
    /// </summary>
    public class Frequency
    {
        /// <summary>
        /// A new instance has Region set to the enum's zero value and 0 for the other three fields.
        /// </summary>
        public Region Region { get; set; }

        public int Fhss { get; set; }

        public int FreqSpace { get; set; }

        public int FreqCount { get; set; }

        public override string ToString()
        {
            return $"Frequency(Region = {Region.ToString()}, Fhss = {Fhss}, FreqSpace = {FreqSpace}, FreqCount = {FreqCount})";
        }
    }

    /// <summary>
    /// All four bounds default to 0. No relation between the minimum and maximum values is checked
    /// here.
    /// </summary>
    public class DynamicQConfig
    {
        public int MinCycle { get; set; }

        public int MaxCycle { get; set; }

        public int MinCount { get; set; }

        public int MaxCount { get; set; }

        public override string ToString()
        {
            return $"DynamicQConfig(MinCycle = {MinCycle}, MaxCycle = {MaxCycle}, MinCount = {MinCount}, MaxCount = {MaxCount})";
        }
    }

    /// <summary>
    /// The bank an inlay read reports beside the EPC. By default six words of the TID from word 0.
    /// </summary>
    public class InventoryConfig
    {
        /// <summary>
        /// The default password is the same eight '0' characters used by ReadConfig and
        /// WriteConfig.
        /// </summary>
        public string Password { get; set; } = "00000000";

        public Bank MemBank { get; set; } = Bank.TID;

        public int WordAddress { get; set; }

        public int WordLength { get; set; } = 6;

        public override string ToString()
        {
            return $"InventoryConfig(Password = {Password}, MemBank = {MemBank.ToString()}, WordAddress = {WordAddress}, WordLength = {WordLength})";
        }
    }

    /// <summary>
    /// The defaults match the trigger fields of ReaderWorkModeInfo: start when GPI_0 goes high,
    /// stop when GPI_1 goes high, with no delay and no work time.
    /// </summary>
    public class GpiInventoryRule
    {
        public GPI StartGPI { get; set; } = GPI.GPI_0;

        public GPI EndGPI { get; set; } = GPI.GPI_1;

        public Level StartEvent { get; set; } = Level.HIGH;

        public Level EndEvent { get; set; } = Level.HIGH;

        public int DelayTime { get; set; }

        public int WorkTime { get; set; }

        public override string ToString()
        {
            return $"GpiInventoryRule(StartGPI = {StartGPI.ToString()}, EndGPI = {EndGPI.ToString()}, StartEvent = {StartEvent.ToString()}, EndEvent = {EndEvent.ToString()}, DelayTime = {DelayTime}, WorkTime = {WorkTime})";
        }
    }

    /// <summary>
    /// Power defaults to 2500 as in SearchConfig, and Action to switching the antenna and
    /// inventorying, so setting session, target, RF mode and Q is enough to read tags.
    /// </summary>
    public class CustomInventoryConfig
    {
        public int AntId { get; set; }

        public Session Session { get; set; }

        public Target Target { get; set; }

        public int Power { get; set; } = 2500;

        public int Frequency { get; set; }

        public RFMode RfMode { get; set; } = RFMode.MODE_1;

        /// <summary>
        /// QType defaults to DYNAMIC, and QInit, QMax and QMin start at 0, not at QValue's 5 and 9.
        /// </summary>
        public QType QType { get; set; }

        public int QInit { get; set; }

        public int QMax { get; set; }

        public int QMin { get; set; }

        public bool FastId { get; set; }

        public Operation Action { get; set; } = Operation.SWITCH_ANTENNA_AND_INVENTORY;

        public int DutyCycle { get; set; }

        public override string ToString()
        {
            return $"CustomInventoryConfig(AntId = {AntId}, Session = {Session.ToString()}, Target = {Target.ToString()}, Power = {Power}, Frequency = {Frequency}, RfMode = {RfMode.ToString()}, QType = {QType.ToString()}, QInit = {QInit}, QMax = {QMax}, QMin = {QMin}, FastId = {FastId}, Action = {Action.ToString()}, DutyCycle = {DutyCycle})";
        }
    }

    /// <summary>
    /// Type and Data are raw integers, kept without mapping to an enum.
    /// </summary>
    public class HeartbeatCallbackEventArgs
    {
        public int Type { get; set; }

        public int Data { get; set; }

        public override string ToString()
        {
            return $"Heartbeat(Type = {Type}, Data = {Data})";
        }
    }

    /// <summary>
    /// No is a plain int rather than a GPI value. A new instance has Event 0, which is neither RISE
    /// nor DESC, so ToString prints "0".
    /// </summary>
    public class GpiEventCallbackEventArgs
    {
        public int No { get; set; }

        public Event Event { get; set; }

        public override string ToString()
        {
            return $"GpiEvent(No = {No}, Event = {Event.ToString()})";
        }
    }

    /// <summary>
    /// Value defaults to LOW and Setting to DEFAULT, because both are their enum's zero value.
    /// </summary>
    public class GpioInfo
    {
        public int No { get; set; }

        public Level Value { get; set; }

        public GpiSetting Setting { get; set; }

        public override string ToString()
        {
            return $"GpioInfo(No = {No}, Value = {Value.ToString()}, Setting = {Setting.ToString()})";
        }
    }

    /// <summary>
    /// A new instance has Protocol 0, which is none of TCP, RS485 or RS232, so ToString prints "0".
    /// </summary>
    public class ConfigEx
    {
        public int Address { get; set; }

        public Protocol Protocol { get; set; }

        public int Data { get; set; }

        public override string ToString()
        {
            return $"ConfigEx(Address = {Address}, Protocol = {Protocol.ToString()}, Data = {Data})";
        }
    }

    /// <summary>
    /// Has the same type/option/data shape as ModuleInfo, but is keyed by BoardSettingType.
    /// </summary>
    public class BoardInfo
    {
        public BoardSettingType Type { get; set; }

        public int Option { get; set; }

        public int Data { get; set; }

        public override string ToString()
        {
            return $"BoardInfo(Type = {Type.ToString()}, Option = {Option}, Data = {Data})";
        }
    }

    /// <summary>
    /// Antenna, power and frequency for a carrier wave, all 0 until set.
    /// </summary>
    public class CarrierWave
    {
        public int Ant { get; set; }

        public int Power { get; set; }

        public int Frequency { get; set; }

        public override string ToString()
        {
            return $"CarrierWave(Ant = {Ant}, Power = {Power}, Frequency = {Frequency})";
        }
    }

    /// <summary>
    /// A new instance drives GPO_0 to LOW with WorkTime 0, because GPO_0 and LOW are their enums'
    /// zero values.
    /// </summary>
    public class GPOControl
    {
        public GPO No { get; set; }

        public int WorkTime { get; set; }

        public Level Level { get; set; }

        public override string ToString()
        {
            return $"GPOControl(No = {No.ToString()}, WorkTime = {WorkTime}, Level = {Level.ToString()})";
        }
    }

    /// <summary>
    /// ReadTag drives its output while tags are read, NoTag while none are.
    /// </summary>
    public class GPOWorkModelInfo
    {
        public GPOWorkModel WorkModel { get; set; }

        /// <summary>
        /// Both controls start as fresh objects, so ReadTag and NoTag are not null unless a caller
        /// assigns null.
        /// </summary>
        public GPOControl ReadTag { get; set; } = new GPOControl();

        public GPOControl NoTag { get; set; } = new GPOControl();

        public override string ToString()
        {
            // Each nested control is printed with its own ToString, giving text of the form
            // GPOControl(...) inside this one.
            return $"GPOWorkModelInfo(WorkModel = {WorkModel.ToString()}, ReadTag = {ReadTag}, NoTag = {NoTag})";
        }
    }
}
