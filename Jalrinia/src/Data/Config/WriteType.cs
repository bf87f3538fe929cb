namespace Jalrinia.Data.Config
{
    /// <summary>
    /// These values are hexadecimal. The low bit is set in each locking member, and 0x10 (16) in
    /// each GS1 member.
    /// </summary>
    public enum WriteType
    {
        /// <summary>
        /// 重写非GS1标签 只更新非GS1标签原有TID及EPC
        /// </summary>
        WRITE_ONLY_UPDATE_NON_GS1 = 0x00,
        /// <summary>
        /// 重写并锁定非GS1标签 只更新非GS1标签原有TID及EPC
        /// </summary>
        WRITE_LOCK_UPDATE_NON_GS1 = 0x01,
        /// <summary>
        /// 只重写GS1标签
        /// </summary>
        WRITE_ONLY_UPDATE_GS1 = 0x10,
        /// <summary>
        /// 重写并锁定GS1标签
        /// </summary>
        WRITE_LOCK_UPDATE_GS1 = 0x11,
    }
}
