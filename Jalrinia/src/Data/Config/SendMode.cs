namespace Jalrinia.Data.Config
{
    /// <summary>
    /// 数据传输方式
    /// </summary>
    public enum SendMode
    {
        /// <summary>
        /// 实时上传
        /// </summary>
        REAL_TIME,
        /// <summary>
        /// 结束上传
        /// </summary>
        END_TIME,
        /// <summary>
        /// 延时上传
        /// </summary>
        DELAY_TIME,
    }
}
