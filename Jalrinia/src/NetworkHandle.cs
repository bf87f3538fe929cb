using System;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.IO;
using Jalrinia.Data;
using Jalrinia.Data.Config;
//==========================================================
// 名稱：NetworkHandle
// 功能描述：網絡操作類
//==========================================================
namespace Jalrinia
{
    /// <summary>
    /// 網絡操作
    /// </summary>
    public class NetworkHandle : IConnectHandle
    {
        /// <summary>
        /// client socket
        /// </summary>
        private readonly Socket socket, socketEx;
        /// <summary>
        /// ip endpoint
        /// </summary>
        private readonly IPEndPoint point, pointEx;
        /// <summary>
        /// is connected
        /// </summary>
        public bool IsConnected { get; private set; }
        /// <summary>
        /// if stone type is s100 or not
        /// </summary>
        public bool IsS100 { get; private set; }
        /// <summary>
        /// async receive
        /// </summary>
        private SocketAsyncEventArgs receiveEventArgs, receiveEventArgsEx;
        /// <summary>
        /// event
        /// </summary>
        private readonly AutoResetEvent @event = new AutoResetEvent(false);
        /// <summary>
        /// callback
        /// </summary>
        private Action<byte[]> action;
        /// <summary>
        /// 設置超時時間
        /// </summary>
        public int Timeout { get; set; } = 1000;
        /// <summary>
        /// 讀取緩沖區大小
        /// </summary>
        private readonly int bufferSize = 1024;
        /// <summary>
        /// reads the main socket
        /// </summary>
        private Thread thread;
        /// <summary>
        /// reads the extended board's socket
        /// </summary>
        private Thread threadEx;
        /// <summary>
        /// 構造函數
        /// </summary>
        /// <param name="ip">IP地址</param>
        public NetworkHandle(string ip)
        {
            // Port 5051 is the main channel. Port 5052 carries commands 0x40 through 0x4C on
            // devices that are not S100.
            point = new IPEndPoint(IPAddress.Parse(ip), 5051);
            pointEx = new IPEndPoint(IPAddress.Parse(ip), 5052);
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socketEx = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }
        /// <summary>
        /// 連接設備
        /// </summary>
        /// <returns>是否連接成功</returns>
        public bool Connect()
        {
            try
            {
                // Pinging first with Timeout lets an unreachable host fail in about Timeout
                // milliseconds instead of waiting out a TCP connect.
                if (!IsPingable(point.Address.ToString()))
                    return false;

                socket.Connect(point);


                // Background threads, so that a program that ends without disconnecting can exit.
                thread = new Thread(ReadData) { IsBackground = true };
                thread.Start();


                try
                {
                    // The second port is optional. A failure here falls through to S100 mode
                    // instead of failing Connect.
                    socketEx.Connect(pointEx);

                    threadEx = new Thread(ReadDataEx) { IsBackground = true };
                    threadEx.Start();

                    // The probe goes out while IsConnected is still false and IsS100 is still
                    // false. SendData therefore routes GET_EXTEND_GPIO to the second port, and
                    // ReadDataEx turns the reply into a signal on the event instead of passing it
                    // to the callback.
                    var info = new DataPacket((byte)Cmd.GET_EXTEND_GPIO);
                    SendData(info.AryTranData);

                    // A reply within Timeout milliseconds, 1000 by default, means the second port
                    // is live. Without one, the device is treated as S100 and every command goes
                    // to the main port.
                    if (@event.WaitOne(Timeout))
                    {
                        IsS100 = false;
                    }
                    else
                    {
                        IsS100 = true;
                    }

                    IsConnected = true;
                    return true;
                }
                catch
                {
                    // ignored
                }

                // This is reached when the second port refuses the connection or the probe throws;
                // only the main port is used from then on.
                IsS100 = true;
                IsConnected = true;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// ping
        /// </summary>
        /// <param name="host">host</param>
        /// <returns>ping</returns>
        private bool IsPingable(string host)
        {
            try
            {
                using (Ping pingSender = new Ping())
                {
                    PingReply reply = pingSender.Send(host, Timeout);
                    // Any status other than Success, or an exception, counts as unreachable.
                    return reply.Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// connect completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void SocketAsyncEventArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            @event.Set();
        }

        /// <summary>
        /// 斷開連接
        /// </summary>
        public void Disonnect()
        {
            IsConnected = false;
            // Closing the sockets makes the blocking Receive in the reader threads fail or return
            // 0, which ends their loops. A socket that never connected or lost its connection is
            // closed too, so that its handle is released.
            socket.Close();
            socketEx.Close();
        }
        /// <summary>
        /// 讀取數據
        /// </summary>
        /// <param name="action">獲取數據<see cref="byte[]"/>的delegate</param>
        public void OnReceive(Action<byte[]> action)
        {
            this.action = action;
        }
        /// <summary>
        /// 發送數據
        /// </summary>
        /// <param name="data">數據</param>
        public void SendData(byte[] data)
        {
            try
            {
                // Byte 4 holds the command code. Data shorter than 5 bytes throws here and marks
                // the connection as lost.
                var cmd = data[4];
                // Commands 0x40 (SET_EXTEND_GPIO) through 0x4C (SET_EXTEND_GPI) use port 5052
                // unless the device is S100; all others use port 5051.
                if (!IsS100 && cmd >= (byte)Cmd.SET_EXTEND_GPIO && cmd <= (byte)Cmd.SET_EXTEND_GPI)
                {
                    if (socketEx != null && socketEx.Connected)
                    {
                        socketEx.Send(data);
                    }
                }
                else
                {
                    if (socket != null && socket.Connected)
                    {
                        socket.Send(data);
                    }
                }
            }
            catch (Exception)
            {
                // Send failures are not rethrown; callers learn of them only through IsConnected.
                IsConnected = false;
            }
        }

        /// <summary>
        /// 初始化接收狀態
        /// </summary>
        private void InitReceive()
        {
            // Each args carries its own socket in UserToken, so OnReceive re-arms receiving on the
            // right socket.
            receiveEventArgs = new SocketAsyncEventArgs { UserToken = socket, RemoteEndPoint = point };
            receiveEventArgs.SetBuffer(new byte[bufferSize], 0, bufferSize);
            receiveEventArgs.Completed += OnReceive;
            if (!socket.ReceiveAsync(receiveEventArgs))
                OnReceive(this, receiveEventArgs);

            receiveEventArgsEx = new SocketAsyncEventArgs { UserToken = socketEx, RemoteEndPoint = pointEx };
            receiveEventArgsEx.SetBuffer(new byte[bufferSize], 0, bufferSize);
            receiveEventArgsEx.Completed += OnReceive;
            if (!socketEx.ReceiveAsync(receiveEventArgsEx))
                OnReceive(this, receiveEventArgsEx);
        }

        /// <summary>
        /// 接收數據
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件參數</param>
        private void OnReceive(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                // Zero bytes means the peer closed the connection; returning here stops receiving
                // on that socket.
                if (e.BytesTransferred <= 0 || e.SocketError != SocketError.Success) return;

                //讀取數據 
                var buffer = new byte[e.BytesTransferred];
                Buffer.BlockCopy(e.Buffer, 0, buffer, 0, e.BytesTransferred);
                if (!IsConnected)
                {
                    @event.Set();
                }
                else
                {
                    action?.Invoke(buffer);
                }
                // When ReceiveAsync finishes synchronously it returns false and raises no
                // Completed event, so the handler is called directly to keep the loop going.
                if (!((Socket)e.UserToken).ReceiveAsync(e))
                    OnReceive(sender, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 讀取數據
        /// </summary>
        private void ReadData()
        {
            while (true)
            {
                try
                {
                    var buffer = new byte[bufferSize];
                    // Receive blocks and returns 0 when the peer closes. Each chunk is whatever
                    // TCP delivered, so one callback may carry part of a packet or several
                    // packets.
                    int bytesRead = socket.Receive(buffer);

                    if (bytesRead > 0)
                    {
                        var data = new byte[bytesRead];
                        Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);
                        action?.Invoke(data);
                    }
                    else
                    {
                        socket.Close();

                        IsConnected = false;

                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message + "\n" + e.StackTrace);

                    IsConnected = false;

                    break;
                }
            }
        }

        /// <summary>
        /// 讀取數據
        /// </summary>
        private void ReadDataEx()
        {
            while (true)
            {
                try
                {
                    var buffer = new byte[bufferSize];
                    int bytesRead = socketEx.Receive(buffer);

                    if (bytesRead > 0)
                    {
                        var data = new byte[bytesRead];
                        Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);
                        // Before Connect finishes, data on this port can only be the probe reply.
                        // It is consumed to wake Connect and is not passed on.
                        if (!IsConnected)
                        {
                            @event.Set();
                            continue;
                        }
                        action?.Invoke(data);
                    }
                    else
                    {
                        socketEx.Close();
                        IsConnected = false;
                        break;
                    }
                }
                catch
                {
                    IsConnected = false;
                    break;
                }
            }
        }
    }
}
