using System;

namespace Jalrinia
{
    /// <summary>
    /// 连接句柄移交协议
    /// </summary>
    public interface IConnectHandle
    {
        /// <summary>
        /// 执行连接
        /// </summary>
        /// <returns></returns>
        bool Connect();

        /// <summary>
        /// 断开连接
        /// </summary>
        void Disonnect();

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="action"></param>
        void OnReceive(Action<byte[]> action);

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        void SendData(byte[] data);
    }
}
