/*
 * Connects to a reader through a HID handle, subscribes a handler that prints each tag-search
 * event, and starts a search. It then waits for Enter before stopping the search, unsubscribing
 * and disconnecting. If the connection fails, it reports that and waits for Enter.
 */
using System;
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;

namespace SearchTag
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            //连接阅读器
            int ret = reader.Connect(new HidHandle());
            // Only a return value of 0 counts as success; any other value takes the failure
            // branch.
            if (ret == 0)
            {
                Console.WriteLine("Connect success");
                //寻标签命令回调事件：读阅读器接受RFID标签，调用该事件通知客户端对应标签的EPC与连接状态
                reader.SearchTagCallback += Reader_SearchTagCallback;
                //开始识别RFID标签
                reader.StartSearchTag(new SearchConfig
                {
                    Power = 2500,
                    Action = SearchAction.Single,
                    TagMax = 1,
                    Timeout = 1000
                });
                // Blocks until Enter; tag results arrive through the callback meanwhile.
                Console.ReadLine();
                // Stops the search only while the reader still reports that it is reading.
                if (reader.IsReading)
                {
                    //停止盘存标签
                    reader.StopSearchTag();
                }
                //移除事件
                reader.SearchTagCallback -= Reader_SearchTagCallback;
                //断开阅读器连接
                reader.Disconnect();
            }
            else
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
            }
        }

        private static void Reader_SearchTagCallback(object sender, SearchTagCallbackEventArgs args)
        {
            // Each event is printed through its args' ToString.
            Console.WriteLine(args.ToString());
        }
    }
}
