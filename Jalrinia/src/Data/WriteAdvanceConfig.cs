using Jalrinia.Data.Config;

namespace Jalrinia.Data
{
    /// <summary>
    /// 高级写配置
    /// </summary>
    public class WriteAdvanceConfig
    {
        /// <summary>
        /// 密码  8 位
        /// </summary>
        public string Password { set; get; } = "00000000";

        /// <summary>
        /// 写入的内存区
        /// </summary>
        public MemBank MemBank { set; get; } = MemBank.EPC;

        /// <summary>
        /// 起始字地址
        /// </summary>
        public int WordAddress { set; get; } = 2;

        /// <summary>
        /// 待写入数据的字长
        /// </summary>
        public int WordLength { set; get; } = 6;

        /// <summary>
        /// 待写入的数据
        /// </summary>
        public string Data { set; get; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public WriteType WriteType { set; get; } = WriteType.WRITE_ONLY_UPDATE_NON_GS1;

        /// <summary>
        /// Builds one line with every setting, the password included as stored. With the defaults
        /// it starts "WriteAdvanceConfig(Password = 00000000, MemBank = EPC, WordAddress = 2".
        /// </summary>
        public override string ToString()
        {
            // Interpolation writes a null Data as empty text, so the line still forms before any
            // data is set.
            return $"WriteAdvanceConfig(Password = {Password}, MemBank = {MemBank.ToString()}," +
                $" WordAddress = {WordAddress}, WordLength = {WordLength}, Data = {Data}, WriteType = {WriteType.ToString()})";
        }

    }
}
