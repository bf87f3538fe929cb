/*
 * Wraps a System.IO.Ports serial port behind IConnectHandle. Connect lazily opens it with the
 * stored port name and baud rate, and SendData writes raw bytes. Each DataReceived event drains
 * the buffered bytes into one array and hands it to the callback set by OnReceive. Errors are
 * printed to the console instead of thrown, and Connect returns false on failure.
 */
using System;
using System.IO.Ports;

namespace Jalrinia
{
    public class SerialHandle: IConnectHandle
    {

        private readonly string port;

        private readonly int baud;

        private SerialPort serialPort;

        private Action<byte[]> action;

        /// <summary>
        /// 连接串口
        /// </summary>
        /// <param name="port">串口号：COM1</param>
        /// <param name="baud">串口波特率：921600</param>
        public SerialHandle(string port, int baud)
        {
            this.port = port;
            this.baud = baud;
        }
        public bool Connect()
        {
            try
            {
                // The port object and its DataReceived handler are created once and reused until
                // Disonnect discards them, so repeated Connect calls add no duplicate handlers.
                if (serialPort == null)
                {
                    serialPort = new SerialPort();
                    serialPort.DataReceived += ReceivedComData;
                }
                // If the port is already open, the settings below are not reapplied.
                if (serialPort.IsOpen) return true;
                serialPort.PortName = port;
                serialPort.BaudRate = baud;
                serialPort.ReadTimeout = 500;
                // -1 is SerialPort.InfiniteTimeout, so a write blocks until it completes.
                serialPort.WriteTimeout = -1;
                serialPort.Open();
                return true;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message + "\n" + exception.StackTrace);
            }

            return false;
        }

        public void Disonnect()
        {
            if (serialPort == null) return;
            serialPort.DataReceived -= ReceivedComData;
            serialPort.Close();
            // Clearing the field lets a later Connect build a fresh port and subscribe again.
            serialPort = null;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="data">消息内容</param>
        public void SendData(byte[] data)
        {
            try
            {
                serialPort.Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        private void ReceivedComData(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Reads only what is buffered at this moment, so one device message may arrive
                // split across several callbacks, or several messages may arrive in one.
                int n = serialPort.BytesToRead;

                if (n <= 0) return;
                byte[] buf = new byte[n];
                serialPort.Read(buf, 0, n);
                // Runs on the port's event thread; if no callback is registered, the bytes are
                // dropped.
                action?.Invoke(buf);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message + "\n" + exception.StackTrace);
            }
        }

        public void OnReceive(Action<byte[]> action)
        {
            // Replaces any earlier callback, so only one receiver gets data.
            this.action = action;
        }
    }
}
