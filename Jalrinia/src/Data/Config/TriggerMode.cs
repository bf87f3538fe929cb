namespace Jalrinia.Data.Config
{
    /// <summary>
    /// 外部触发信号模式
    /// </summary>
    public enum TriggerMode
    {
        /// <summary>
        /// 上升沿触发停止 外部触发
        /// </summary>
        DEFAULT = 0x00,
        /// <summary>
        /// 上升沿触发开始
        /// </summary>
        RISE_START = 0x01,
        /// <summary>
        /// 下降沿触发开始
        /// </summary>
        DESC_START = 0x02,
        /// <summary>
        /// 上沿开始，下沿停止
        /// </summary>
        RISE_START_DESC_STOP = 0x03,
        /// <summary>
        /// 下沿开始，上沿结束
        /// </summary>
        DESC_START_RISE_STOP = 0x04
    }
}
