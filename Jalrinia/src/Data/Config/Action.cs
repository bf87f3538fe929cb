using System;

namespace Jalrinia.Data.Config
{
    /// <summary>
    /// What a trigger makes the reader do; values count from zero, so SWITCH_ANTENNA_ONLY is 0.
    /// </summary>
    public enum Action
    {
        /// <summary>
        /// 仅切换天线
        /// </summary>
        SWITCH_ANTENNA_ONLY,
        /// <summary>
        /// 切换天线并盘点标签
        /// </summary>
        SWITCH_ANTENNA_AND_INVENTORY
    }
}
