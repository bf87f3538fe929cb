/*
 * Opens a serial link to a reader, starts an inlay read of the USER memory bank and prints each
 * reported event to the console until Enter is pressed, then stops reading if it is still active,
 * detaches the handler and disconnects.
 */
using System;

using Jalrinia;
using Jalrinia.Data;
using Config = Jalrinia.Data.Config;

namespace InlayRead
{
    class Program
    {
        static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            int result = reader.Connect(new SerialHandle("COM7", 115200));
            // Connect returns zero on success; any other value goes to the failure branch, which
            // never disconnects.
            if (result == 0)
            {
                Console.WriteLine("Connect success");
                // The handler is attached before StartInlayRead so it is already in place when
                // reading begins.
                reader.InventoryCallback += Reader_InventoryCallback;
                result = reader.StartInlayRead(new InventoryConfig() { MemBank = Config.Bank.USER });
                if (result == 0)
                {
                    Console.WriteLine("Start success");
                }
                else
                {
                    Console.WriteLine("Start failed " + result);
                }
                // The wait and teardown run even when the start failed.
                Console.WriteLine("==========Press Enter to stop==========");
                Console.ReadLine();

                Console.WriteLine("begin to disconnect");
                // StopInlayRead is called only while IsReading reports true, as after a successful
                // start.
                if (reader.IsReading)
                {
                    reader.StopInlayRead();
                }
                reader.InventoryCallback -= Reader_InventoryCallback;
                reader.Disconnect();
                Console.WriteLine("Press enter to exit.");
                Console.ReadLine();
            }
            else
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
            }
        }

        static void Reader_InventoryCallback(object sender, InventoryCallbackEventArgs args)
        {
            Console.WriteLine(args.ToString());
        }
    }
}
