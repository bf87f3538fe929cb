/// <summary>
///   定制协议：
///   1.数据头由包头（8bit）、长度（8bit）、地址（8bit）、状态（8bit）、命令码（8bit）、数据、校验 [H-len-adr-status-cmd-data-chk]
///   2.长度：数据包字节长度 = 包头 1 + 长度位 1 + 长度值（包括 adr+status+cmd+中间数据+校验位，不包括包头和 LEN）
///   3.校验：校验数据从长度位开始计算到数据结束（不含数据头包头位）
///   4.广播地址 0XFF
/// </summary>
using System;

namespace Jalrinia.Data.Config
{
    /// <summary>
    /// Tag bank
    /// </summary>
    public enum Bank
    {
        /// <summary>
        ///  种子 自定义只读区
        /// </summary>
        RESERVED = 0X00,

        /// <summary>
        /// TID
        /// </summary>
        TID = 0X02,

        /// <summary>
        /// USER两种模式：长度模式（User[0]:长度）、索引模式（4-10）
        /// </summary>
        USER = 0X03
    }

    /// <summary>
    /// Api 支持的编辑指令。
    /// </summary>
    public enum BoardSettingType
    {
        /// <summary>
        /// 获取IO板上的GPIO数量
        /// </summary>
        TYPE_GET_GPIO_NUM = 0x00,
        /// <summary>
        /// 获取BLE标识 (0:停用,1:启用)
        /// </summary>
        TYPE_BLE_FLAG = 0x01,
        /// <summary>
        /// 波特率
        /// </summary>
        TYPE_BAUD = 0x02,
        /// <summary>
        /// 消抖时间
        /// </summary>
        TYPE_SET_GPI_DEBOUNCE_TIME = 0x03,
        /// <summary>
        /// 触发模式读取开关
        /// </summary>
        TYPE_TRIGGER_INVENTORY = 0x04
    }

    /// <summary>
    /// 芯片类型
    /// </summary>
    public enum ChipType
    {
        /// <summary>
        /// 未知芯片
        /// </summary>
        TYPE_UNKNOWN = 0x00,
        /// <summary>
        /// R2000芯片
        /// </summary>
        TYPE_R2000 = 0x02,
        /// <summary>
        /// E310芯片
        /// </summary>
        TYPE_E310 = 0x03,
        /// <summary>
        /// E510芯片
        /// </summary>
        TYPE_E510 = 0x05,
        /// <summary>
        /// E710芯片
        /// </summary>
        TYPE_E710 = 0x07,
        /// <summary>
        /// E910芯片
        /// </summary>
        TYPE_E910 = 0x09,
    }

    /// <summary>
    /// 命令
    /// </summary>
    public enum Cmd
    {
        /// <summary>
        /// 空命令
        /// </summary>
        None = 0xFF,
        /// <summary>
        /// 连接
        /// </summary>
        CONNECT = 0x00,
        /// <summary>
        /// 断开
        /// </summary>
        DISCONNECT = 0x01,
        /// <summary>
        /// 获取版本号
        /// </summary>
        GET_VERSION = 0x02,
        /// <summary>
        /// 设置天线参数
        /// </summary>
        SET_ANT_CONFIG = 0x03,
        /// <summary>
        /// 获取天线参数
        /// </summary>
        GET_ANT_CONFIG = 0x04,
        /// <summary>
        /// 设置模块参数
        /// </summary>
        SET_MODULE_CONFIG = 0x05,

        /// <summary>
        /// 获取模块参数
        /// </summary>
        GET_MODULE_CONFIG = 0x06,

        /// <summary>
        /// 设置Q值参数
        /// </summary>
        SET_Q = 0x07,
        /// <summary>
        /// 获取Q值参数
        /// </summary>
        GET_Q = 0x08,
        /// <summary>
        /// 设置session值和target值
        /// </summary>
        SET_QUERY = 0x09,

        /// <summary>
        /// 获取session值和target值
        /// </summary>
        GET_QUERY = 0x0A,
        /// <summary>
        /// 设置标签参数
        /// </summary>
        SET_TAG_CONFIG = 0x0B,
        /// <summary>
        /// 获取标签参数
        /// </summary>
        GET_TAG_CONFIG = 0x0C,

        /// <summary>
        /// 获取硬件信息
        /// </summary>
        GET_HARDWARE_INFO = 0x0E,

        /// <summary>
        /// 设置重启
        /// </summary>
        RESET = 0x0F,
        /// <summary>
        /// 设置工作频点
        /// </summary>
        SET_FREQUENCY = 0x10,
        /// <summary>
        /// 获取当前工作频点和步进频率
        /// </summary>
        GET_FREQUENCY = 0x11,
        /// <summary>
        /// 设置RF模式
        /// </summary>
        SET_RF_MODE = 0x12,
        /// <summary>
        /// 获取RF模式
        /// </summary>
        GET_RF_MODE = 0x13,
        /// <summary>
        /// 设置连续波ON
        /// </summary>
        CW_ON = 0x14,
        /// <summary>
        /// 设置连续波OFF
        /// </summary>
        CW_OFF = 0x15,
        /// <summary>
        /// 设置GPIOs 值
        /// </summary>
        SET_GPIO = 0x16,
        /// <summary>
        /// 读取GPIs 值
        /// </summary>
        GET_GPI = 0x17,

        /// <summary>
        /// 设置GPO电平输出
        /// </summary>
        SET_GPO = 0x18,
        /// <summary>
        /// 设置GPIO事件上报开启/关闭
        /// </summary>
        GPI_EVENT = 0x19,

        /// <summary>
        /// 设置GPIO是否触发标签盘点
        /// </summary>
        SET_GPI = 0x1A,

        /// <summary>
        /// 设置RFMemory
        /// </summary>
        SET_MEMORY = 0x1B,

        /// <summary>
        /// 设置开启RSSI过滤
        /// </summary>
        SET_RSSI_FILTER = 0x1C,
        /// <summary>
        /// 获取开启RSSI过滤
        /// </summary>
        GET_RSSI_FILTER = 0x1D,

        /// <summary>
        /// 心跳
        /// </summary>
        HEARTBEAT = 0x1E,

        /// <summary>
        /// 设置低功耗模式
        /// </summary>
        SET_LOW_POWER_MODE = 0x1F,

        /// <summary>
        /// 开始盘点
        /// </summary>
        START_INVENTORY = 0x20,
        /// <summary>
        /// 停止盘点
        /// </summary>
        STOP_INVENTORY = 0x21,

        /// <summary>
        /// 盘点入库
        /// </summary>
        INVENTORY = 0x22,

        /// <summary>
        /// 启动inlay数据读取处理
        /// </summary>
        START_INLAY_READ = 0x23,
        /// <summary>
        /// 停止inlay数据读取处理
        /// </summary>
        STOP_INLAY_READ = 0x24,

        /// <summary>
        /// 上传inlay数据
        /// </summary>
        INLAY_READ = 0x25,

        /// <summary>
        /// 设置搜索标签
        /// </summary>
        SEARCH_TAG = 0x26,
        /// <summary>
        /// 暂停搜索标签
        /// </summary>
        STOP_SEARCH_TAG = 0x27,


        /// <summary>
        /// 设置GPIO触发标签盘存
        /// </summary>
        START_TRIGGER_INVENTORY = 0x28,
        /// <summary>
        /// 触发盘点
        /// </summary>
        TRIGGER_INVENTORY = 0x29,
        /// <summary>
        /// 停止设置触发盘点查询
        /// </summary>
        STOP_TRIGGER_INVENTORY = 0x2A,

        /// <summary>
        /// 设置GPIO事件上报（rising or descending edge）
        /// </summary>
        TRIGGER_EVENT = 0x2B,
        /// <summary>
        /// 读标签
        /// </summary>
        READ_TAG = 0x30,
        /// <summary>
        /// 写入标签
        /// </summary>
        WRITE_TAG = 0x31,

        /// <summary>
        /// locl/unlock tag（PC+EPC,TID）
        /// </summary>
        LOCK_TAG = 0x32,
        /// <summary>
        /// kill tag
        /// </summary>
        KILL_TAG = 0x33,

        /// <summary>
        /// select
        /// </summary>
        SELECT_TAG = 0x34,

        /// <summary>
        /// 操作模式，包含select
        /// </summary>
        SET_SELECT_MODE = 0x35,

        /// <summary>
        /// 进阶写入标签
        /// </summary>
        WRITE_TAG_ADVANCE = 0x36,

        /// <summary>
        /// 块写
        /// </summary>
        WRITE_TAG_BLOCK = 0x37,

        #region 外接模块专用

        /// <summary>
        /// 设置标签板的GPIO值
        /// </summary>
        SET_EXTEND_GPIO = 0x40,
        /// <summary>
        /// 读取标签板的GPIO值
        /// </summary>
        GET_EXTEND_GPIO = 0x41,

        /// <summary>
        /// 设置标签板的心跳
        /// </summary>
        EXTEND_HEARTBEAT = 0x42,

        /// <summary>
        /// GPIO自动上报
        /// </summary>
        EXTEND_GPI_EVENT = 0x43,

        /// <summary>
        /// 设置标签外接板上的LED颜色
        /// </summary>
        SET_EXTEND_LED = 0x44,

        /// <summary>
        /// 读取GPIO上报状态
        /// </summary>
        GET_EXTEND_GPI = 0x45,

        /// <summary>
        /// 设置GPO端口值
        /// </summary>
        SET_EXTEND_GPO = 0x46,

        /// <summary>
        /// 设置读写器地址
        /// </summary>
        SET_EXTEND_ADDRESS = 0x47,
        /// <summary>
        /// 设置协议
        /// </summary>
        SET_EXTEND_PROTOCOL = 0x48,

        /// <summary>
        /// 获取扩展读写器协议处理器参数
        /// </summary>
        GET_EXTEND_CONFIG = 0x49,
       
        /// <summary>
        /// 设置EEPROM存储
        /// </summary>
        SET_EXTEND_INFO=0x4A,

        /// <summary>
        /// 获取EEPROM存储
        /// </summary>
        GET_EXTEND_INFO=0x4B,
        /// <summary>
        /// 处理GPI事件
        /// </summary>
        SET_EXTEND_GPI = 0x4C,

        /// <summary>
       /// 设置GPI处理规则
       /// </summary>
        SET_GPI_INV_RULE = 0x4D,

        /// <summary>
        /// 读取GPI处理规则
        /// </summary>
        GET_GPI_INV_RULE = 0x4E,

        /// <summary>
        /// 设置动态Q值
        /// </summary>
        SET_DYNAMIC_Q = 0x51,

        /// <summary>
        /// 获取动态Q值
        /// </summary>
        GET_DYNAMIC_Q = 0x52,
        /// <summary>
        /// 开始批量查询
        /// </summary>
        START_CUSTOM_INVENTORY = 0x53,
        /// <summary>
        /// 停止批量查询
        /// </summary>
        STOP_CUSTOM_INVENTORY = 0x54,
        /// <summary>
        /// 上传数据
        /// </summary>
        CUSTOM_INVENTORY = 0x55,

        /// <summary>
        /// 获取回波损耗
        /// </summary>
        GET_RETURN_LOSS = 0x56,

        /// <summary>
        /// 设置读取模式
        /// </summary>
        SET_READER_WORK_MODE = 0x57,
        /// <summary>
        /// 读取读取模式
        /// </summary>
        GET_READER_WORK_MODE = 0x58,

        /// <summary>
        /// 设置GPO工作模式
        /// </summary>
        SET_GPO_WORK_MODE = 0x59,

        /// <summary>
        /// 获取GPO工作模式
        /// </summary>
        GET_GPO_WORK_MODE = 0x5A,

        /// <summary>
        /// PRBS on
        /// </summary>
        PRBS_ON = 0x5B,
        /// <summary>
        /// PRBS off
        /// </summary>
        PRBS_OFF=0x5C,

        /// <summary>
        /// 获取产品信息
        /// </summary>
        GET_PRODUCT_INFO = 0x5E,
        #endregion

    }

    /// <summary>
    /// 触发更新数据类型
    /// </summary>
    public enum Content
    {
        /// <summary>
        /// 仅EPC
        /// </summary>
        EPC = 0x00,
        /// <summary>
        /// EPC+TID
        /// </summary>
        EPC_TID = 0x01,
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    public enum Event
    {
        /// <summary>
        /// 上升
        /// </summary>
        RISE = 0x01,
        /// <summary>
        /// 下降
        /// </summary>
        DESC = 0x02,
    }

    /// <summary>
    /// 4端口+AB8端口协议
    /// </summary>
    public enum GPI
    {
        /// <summary>
        /// GPI0
        /// </summary>
        GPI_0 = 0x00,
        /// <summary>
        /// GPI1
        /// </summary>
        GPI_1 = 0x01,
        /// <summary>
        /// GPI2
        /// </summary>
        GPI_2 = 0x02,
        /// <summary>
        /// GPI3
        /// </summary>
        GPI_3 = 0x03,
        /// <summary>
        /// GPI4
        /// </summary>
        GPI_4 = 0x04,
        /// <summary>
        /// GPI5
        /// </summary>
        GPI_5 = 0x05,
        /// <summary>
        /// GPI6
        /// </summary>
        GPI_6 = 0x06,
        /// <summary>
        /// GPI7
        /// </summary>
        GPI_7 = 0x07,
        /// <summary>
        /// 空
        /// </summary>
        GPI_NONE = 0xFF
    }

    /// <summary>
    /// 4端口+AB8端口协议
    /// </summary>
    public enum GPO
    {
        /// <summary>
        /// GPO0
        /// </summary>
        GPO_0 = 0x00,
        /// <summary>
        /// GPO1
        /// </summary>
        GPO_1 = 0x01,
        /// <summary>
        /// GPO2
        /// </summary>
        GPO_2 = 0x02,
        /// <summary>
        /// GPO3
        /// </summary>
        GPO_3 = 0x03,
        /// <summary>
        /// GPO4
        /// </summary>
        GPO_4 = 0x04,
        /// <summary>
        /// GPO5
        /// </summary>
        GPO_5 = 0x05,
        /// <summary>
        /// GPO6
        /// </summary>
        GPO_6 = 0x06,
        /// <summary>
        /// GPO7
        /// </summary>
        GPO_7 = 0x07,
    }

    /// <summary>
    /// The values are explicit codes, so keep them fixed. NORMAL is the standard mode, and AUTO is
    /// described as following charge.
    /// </summary>
    public enum GPOWorkModel
    {
        /// <summary>
        /// 标准模式
        /// </summary>
        NORMAL = 0x00,
        /// <summary>
        /// 跟随charge模式
        /// </summary>
        AUTO = 0x01,
    }

    /// <summary>
    /// GPI 触发参数
    /// </summary>
    public enum GpiSetting
    {
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT = 0x00,

        /// <summary>
        /// 上升沿上报
        /// </summary>
        RISE_EDGE_REPORT = 0x01,
        /// <summary>
        /// 下降沿上报
        /// </summary>
        DESC_EDGE_REPORT = 0x02,
        /// <summary>
        /// 双边沿触发
        /// </summary>
        BOTH_EDGE_REPORT = 0x03
    }

    /// <summary>
    /// 盘点时长
    /// </summary>
    public enum InventoryType
    {
        /// <summary>
        /// 单次盘点
        /// </summary>
        COMMON = 0x00,

        /// <summary>
        /// Inlay读取
        /// </summary>
        INLAY_READ = 0x01,

        /// <summary>
        /// 批量查询
        /// </summary>
        CUSTOM = 0X02,

        /// <summary>
        /// 收取快速随机轮转消息
        /// </summary>
        WEAK = 0x03,

        /// <summary>
        /// 收取所有轮转消息+收取快速随机轮转消息+收取最强轮转消息
        /// </summary>
        MULTI = 0x04,

        /// <summary>
        /// 收取所有轮转消息
        /// </summary>
        FEW = 0x05,

        /// <summary>
        /// 收取最强轮转消息
        /// </summary>
        FAST = 0x06
    }

    /// <summary>
    /// LED灯事件
    /// </summary>
    public enum LedAction
    {
        /// <summary>
        /// OFF is code 0, which is what a new LedConfig carries, since LedConfig gives Action no
        /// other default.
        /// </summary>
        OFF = 0x00,
        ON = 0x01,
        BREATH = 0x02,
        FLICKER = 0x03,
        MERRY_GO_ROUND = 0x04,
    }

    /// <summary>
    /// 触发级别
    /// </summary>
    public enum Level
    {
        /// <summary>
        /// 高
        /// </summary>
        HIGH = 0x01,
        /// <summary>
        /// 低
        /// </summary>
        LOW=0x00
    }

    /// <summary>
    /// Lock type
    /// </summary>
    public enum LockType
    {
        /// <summary>
        /// 开启
        /// </summary>
        OPEN = 0x00,

        /// <summary>
        /// 加锁
        /// </summary>
        LOCK = 0x01,

        /// <summary>
        /// 永久开启
        /// </summary>
        PERMANENT_OPEN = 0x02,

        /// <summary>
        /// 永久加锁
        /// </summary>
        PERMANENT_LOCK = 0x03,

        /// <summary>
        /// 全部加锁
        /// </summary>
        LOCK_ALL = 0xFF
    }

    /// <summary>
    /// Tag bank
    /// </summary>
    public enum MemBank
    {
        /// <summary>
        /// 种子
        /// </summary>
        RESERVED = 0X00,

        /// <summary>
        /// EPC
        /// </summary>
        EPC = 0X01,
        /// <summary>
        ///  TID
        /// </summary>
        TID = 0X02,
        /// <summary>
        ///  USER
        /// </summary>
        USER = 0X03
    }

    /// <summary>
    /// Api 支持的编辑指令。
    /// </summary>
    public enum ModuleSettingType
    {
        /// <summary>
        ///  获取模块板上的温度（只用于获取）
        /// </summary>
        TYPE_GET_TEMPERATURE = 0x00,


        /// <summary>
        /// 获取IO板上的GPIO数量（只用于获取）
        /// </summary>
        TYPE_GET_GPIO_NUM = 0x01,

        /// <summary>
        /// 设置/获取盘点标志时间 (0:Disable,1-60000:Enable,in ms)
        /// </summary>
        TYPE_INV_FLAG_TIME = 0x10,

        /// <summary>
        /// Duty cycle 时间（设定时长循环，ms）
        /// </summary>
        TYPE_DUTY_CYCLE_TIME_MS = 0x11,
        /// <summary>
        /// Duty cycle 时间（设定时长循环，pert）
        /// </summary>
        TYPE_DUTY_CYCLE_TIME_PERT = 0x12,

        /// <summary>
        /// BLE标识 (0:停用,1:启用,新增)
        /// </summary>
        TYPE_BLE_FLAG = 0x13,
        /// <summary>
        /// 64天线标识 (0:停用,1:启用)
        /// </summary>
        TYPE_64ANT_FLAG = 0x14,

        /// <summary>
        /// 蜂鸣器ON/OFF (0:OFF,1:ON,新增)
        /// </summary>
        TYPE_BUZZER_SWITCHER = 0x15,

        /// <summary>
        /// Debug调试信息ON/OFF(0:OFF,1:ON)
        /// </summary>
        TYPE_DEBUG_SWITCHER = 0x16,
        /// <summary>
        /// Flash数据ON/OFF(0:OFF,1:ON)
        /// </summary>
        TYPE_FLASH_SWITCHER = 0x17,
        /// <summary>
        /// Led灯ON/OFF(0:OFF,1:ON)
        /// </summary>
        TYPE_LED_SWITCHER = 0x18,

        /// <summary>
        /// 波特率
        /// </summary>
        TYPE_BAUD = 0x19,
        /// <summary>
        /// 设置锁工作时间 (光敏电阻标志)
        /// </summary>
        TYPE_HEARTBEAT = 0x1A,
        /// <summary>
        /// 设置HID(0:OFF;1:ON)
        /// </summary>
        TYPE_HID_FLAG = 0x1B,
        /// <summary>
        /// 设置写人功率
        /// </summary>
        TYPE_WRITE_POWER = 0x1C,
        /// <summary>
        /// 设置CRC是否将PC算进相关值
        /// </summary>
        TYPE_CRC_PC_FLAG = 0x1D,
        /// <summary>
        /// ReturnLoss
        /// </summary>
        TYPE_RETURN_LOSS_SWITCH = 0x1E,
        /// <summary>
        /// 设置相位开关
        /// </summary>
        TYPE_PHASE_SWITCH = 0x1F,

        /// <summary>
        ///  设置GPI消抖时间
        /// </summary>
        TYPE_SET_GPI_DEBOUNCE_TIME = 0x20
    }

    /// <summary>
    /// 天线的工作模式，是切天线自动执行盘点还是天线只切换但不自动盘点。
    /// 选择盘点模式时，若打开多个天线，每个天线会轮流切换输出盘点命令。
    /// 选择切天线模式时，会打开指定的天线，但不输出盘点命令码。
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Opens the chosen antenna but sends no inventory command. This is code 0, so it is also
        /// the value of an unset Operation field.
        /// </summary>
        SWITCH_ANTENNA_ONLY = 0x00,

        /// <summary>
        /// With several antennas open, the reader switches between them in turn and sends the
        /// inventory command on each one.
        /// </summary>
        SWITCH_ANTENNA_AND_INVENTORY = 0x01
    }

    /// <summary>
    /// Lock password type
    /// </summary>
    public enum PasswordType
    {
        /// <summary>
        /// The access password.
        /// </summary>
        ACCESS = 0x00,
        /// <summary>
        /// The kill password.
        /// </summary>
        KILL = 0x01
    }

    /// <summary>
    /// 产品类型
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// 模块
        /// </summary>
        MODULE = 0x00,
        /// <summary>
        /// 读写器
        /// </summary>
        READER = 0x01
    }

    /// <summary>
    /// 读写器解析适配 
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// TCP 通讯
        /// </summary>
        TCP = 0x01,
        /// <summary>
        /// 485通讯
        /// </summary>
        RS485 = 0x02,
        /// <summary>
        /// 232通讯
        /// </summary>
        RS232 = 0x03,
    }

    /// <summary>
    /// Q值类型
    /// </summary>
    public enum QType
    {
        /// <summary>
        /// 动态
        /// </summary>
        DYNAMIC = 0x00,
        /// <summary>
        /// 静态
        /// </summary>
        STATIC = 0x01
    }

    /// <summary>
    /// RF模式
    /// </summary>
    public enum RFMode
    {
        /*FCC URA 模式*/
        /// <summary>
        /// URA0d5 Tari25us
        /// </summary>
        MODE_1 = 1,
        /// <summary>
        /// URA0d5 Tari25us
        /// </summary>
        MODE_3 = 3,
        /// <summary>
        /// URA0d5 Tari25us
        /// </summary>
        MODE_5 = 5,
        /// <summary>
        /// URA0d5 Tari25us
        /// </summary>
        MODE_7 = 7,
        /// <summary>
        /// URA4 Tari6.25us Blf286.2755 dense16m3
        /// </summary>
        MODE_11 = 11,
        /// <summary>
        /// URA4 Tari12.5us Blf320 dense8m2
        /// </summary>
        MODE_12 = 12,
        /// <summary>
        /// URA4 Tari6.25us Blf320 dense16m3
        /// </summary>
        MODE_13 = 13,
        /// <summary>
        /// URA4 Tari12.5us Blf457.1428 dense4m2
        /// </summary>
        MODE_15 = 15,

        /*FCC DRM 模式*/
        /// <summary>
        /// low_SI  密集读取强度2 Tari25us
        /// </summary>
        MODE_102 = 102,
        /// <summary>
        /// DRM30 Tari6.25us Blf320 dense16m3
        /// </summary>
        MODE_123 = 123,
        /// <summary>
        /// DRM30 Tari6.25us Blf320 dense16m4
        /// </summary>
        MODE_124 = 124,
        /// <summary>
        /// DRM30 Tari25us Blf320 dense8m2
        /// </summary>
        MODE_125 = 125,
        /// <summary>
        /// DRM30 Tari12.5us Blf320 dense8m2
        /// </summary>
        MODE_141 = 141,
        /// <summary>
        /// DRM30 Tari12.5us Blf457.1428 dense4m2
        /// </summary>
        MODE_146 = 146,
        /// <summary>
        /// DRM30 Tari12.5us Blf457.1428 dense8m3
        /// </summary>
        MODE_147 = 147,
        /// <summary>
        /// DRM30 Tari12.5us Blf457.1428 dense8m4
        /// </summary>
        MODE_148 = 148,
        /// <summary>
        /// DRM30 Tari25us Blf457.1428 dense4m2
        /// </summary>
        MODE_185 = 185,
        /// <summary>
        /// DRM60 Tari6.25us Blf320 dense16m3
        /// </summary>
        MODE_202 = 202,
        /// <summary>
        /// DRM60 Tari12.5us Blf320 dense16m3
        /// </summary>
        MODE_222 = 222,
        /// <summary>
        /// DRM60 Tari12.5us Blf320 dense16m4
        /// </summary>
        MODE_223 = 223,
        /// <summary>
        /// DRM60 Tari6.25us Blf457.1428 dense16m3
        /// </summary>
        MODE_241 = 241,
        /// <summary>
        /// DRM60 Tari6.25us Blf457.1428 dense16m4
        /// </summary>
        MODE_244 = 244,
        /// <summary>
        /// DRM60 Tari12.5us Blf457.1428 dense8m2
        /// </summary>
        MODE_285 = 285,
        /// <summary>
        /// DRM90 Tari6.25us Blf320 dense16m3
        /// </summary>
        MODE_302 = 302,
        /// <summary>
        /// DRM90 Tari12.5us Blf320 dense16m3
        /// </summary>
        MODE_323 = 323,
        /// <summary>
        /// DRM90 Tari12.5us Blf320 dense16m4
        /// </summary>
        MODE_324 = 324,
        /// <summary>
        /// DRM90 Tari25us Blf320 dense16m3
        /// </summary>
        MODE_325 = 325,
        /// <summary>
        /// DRM90 Tari6.25us Blf457.1428 dense16m3
        /// </summary>
        MODE_342 = 342,
        /// <summary>
        /// DRM90 Tari6.25us Blf457.1428 dense16m4
        /// </summary>
        MODE_343 = 343,
        /// <summary>
        /// DRM90 Tari6.25us Blf457.1428 dense8m2
        /// </summary>
        MODE_344 = 344,
        /// <summary>
        /// DRM30 Tari12.5us Blf457.1428 dense4m2
        /// </summary>
        MODE_103 = 103,

        /// <summary>
        /// DRM90 Tari12.5us Blf457.1428 dense16m4
        /// </summary>
        MODE_345 = 345,



        /*ETSI URA 模式*/
        /// <summary>
        /// URA420 Blf300 密集3 Tari6us
        /// </summary>
        MODE_120=120,

        /*ETSI FUR 模式*/
        /// <summary>
        /// FUR440 Blf248 密集2 Tari7.5us Type B
        /// </summary>
        MODE_382=382,
    }

    /// <summary>
    /// ReaderWorkModeInfo starts at MODE_DEFAULT, and its ToString picks which fields to print from
    /// this value.
    /// </summary>
    public enum ReaderWorkMode
    {
        /// <summary>
        /// In the default mode, ToString shows only the port, the mode and the four length fields.
        /// </summary>
        MODE_DEFAULT = 0x00,
        /// <summary>
        /// In continuous mode, the prefix, suffix, separator, no-tag text and CycleTime also apply.
        /// </summary>
        MODE_CONTINUE = 0x01,
        /// <summary>
        /// Trigger mode adds the start and end GPI, their levels, DelayTime, WorkTime and SendMode.
        /// CycleTime is not printed in this mode.
        /// </summary>
        MODE_TRIGGER = 0x02,
    }

    /// <summary>
    /// Fixed frame bytes.
    /// </summary>
    public enum BytesVal
    {
        /// <summary>
        /// 包头
        /// </summary>
        DATA_HEAD = 0xA0
    }

    /// <summary>
    /// Control characters in frame data.
    /// </summary>
    public enum ControlByte
    {
        /// <summary>
        /// 文本结束
        /// </summary>
        ETX = 0x03
    }
}
