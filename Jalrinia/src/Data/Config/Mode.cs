namespace Jalrinia.Data.Config
{
    /// <summary>
    /// DEFAULT keeps the previous mode, and as value zero it is also what an unset Mode holds.
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// 与上一次保持一致
        /// </summary>
        DEFAULT,
        /// <summary>
        /// 上升沿启动
        /// </summary>
        RISE_START,
        /// <summary>
        /// 下降沿启动
        /// </summary>
        DESC_START,
        /// <summary>
        /// 上升沿启动，下降沿停止
        /// </summary>
        RISE_START_DESC_STOP,
        /// <summary>
        /// 下降沿启动，上升沿停止
        /// </summary>
        DESC_START_RISE_STOP
    }
}
