using System;

namespace Jalrinia.Data.Config
{
    /// <summary>
    /// Members have implicit values: Single is 0 and Auto is 1.
    /// </summary>
    public enum SearchAction
    {
        /// <summary>
        /// 标签单步触发
        /// </summary>
        Single,
        /// <summary>
        /// 标签自动触发
        /// </summary>
        Auto
    }
}
