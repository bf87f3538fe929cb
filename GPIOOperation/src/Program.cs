/*
 * Connects to a reader over the network, using the first argument as the address or a fixed
 * default, and prints every sent and received byte buffer as hex with a timestamp. It then works
 * the reader's GPIO: it subscribes to GPI events, sets GPI modes, reads one input level, drives
 * two outputs high and asks for the GPI and GPO counts. Main then blocks until Enter while
 * Reader_GpiEventCallback prints events, then unsubscribes and disconnects.
 */
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;
using Jalrinia.Util;
using System;

namespace GPIOOperation
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            // The timestamp is year-month-day hour:minute:second:millisecond, and each buffer is
            // dumped in full from index 0.
            reader.SetOriginalDataCallback((sent) => Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "\tSend:\t" + Utils.BytesToHexString(sent, 0, sent.Length)), (received) => Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "\tReceive:\t" + Utils.BytesToHexString(received, 0, received.Length)));
            int ret = reader.Connect(new NetworkHandle(args.Length > 0 ? args[0] : "10.1.15.125"));
            // Zero means success for every reader call here; any other value is an error code,
            // which some branches turn into text with ErrorCode.GetErrorMsg.
            if (ret == 0)
            {
                Console.WriteLine("Connect success");
                //注册gpio监听
                reader.GpiEventCallback += Reader_GpiEventCallback;
                //设置gpio模式
                reader.SetGpioEx(new GpiSetting[] { GpiSetting.BOTH_EDGE_REPORT, GpiSetting.DEFAULT }, null);
				//获取gpio电平状态
                GpioInfo level = default(GpioInfo);
                // level is filled as an out argument and printed only when the call returns 0.
                ret = reader.GetGpiEx(GPI.GPI_1, out level);
                if (ret == 0)
                {
                    Console.WriteLine(level.ToString());
                }
                //设置gpo
                ret = reader.SetGpoEx(GPO.GPO_0, Level.HIGH);
                if (ret == 0)
                {
                    Console.WriteLine("Set gpo success");
                }
                // A failed output step only skips its success line, unlike the GPI step, which
                // prints the error message.
                ret = reader.SetGpoEx(GPO.GPO_1, Level.HIGH);
                if (ret == 0)
                {
                    Console.WriteLine("Set gpo success");
                }

                //设置gpi
                ret = reader.SetGpiEx(GPI.GPI_0, GpiSetting.BOTH_EDGE_REPORT);
                if (ret == 0)
                {
                    Console.WriteLine("Set gpi success");
                }
                else
                {
                    Console.WriteLine(ErrorCode.GetErrorMsg(ret));
                }
                //读功率板信息
                byte[] powerBoardInfo = null;
                ret = reader.GetBoardInfoEx((byte)BoardSettingType.TYPE_GET_GPIO_NUM, out powerBoardInfo);
                if (ret == 0)
                {
                    // Byte 3 is printed as the GPI count and byte 2 as the GPO count, so the reply
                    // needs at least four bytes.
                    Console.WriteLine(string.Format("GPI数量：{0}，GPO数量：{1}", powerBoardInfo[3], powerBoardInfo[2]));
                }
                else
                {
                    Console.WriteLine(ErrorCode.GetErrorMsg(ret));
                }

                Console.WriteLine("Press enter to exit.");
                // Blocking here keeps the GPI subscription alive so edge events can print until
                // Enter is pressed.
                Console.ReadLine();
                //注销监听
                reader.GpiEventCallback -= Reader_GpiEventCallback;
                //断开连接
                reader.Disconnect();
            }
            else
            {
                Console.WriteLine("Connect failed");
                // The program then ends without calling Disconnect.
                Console.ReadLine();
            }
        }

        private static void Reader_GpiEventCallback(object sender, GpiEventCallbackEventArgs args)
        {
            Console.WriteLine(args.ToString());
        }
    }
}
