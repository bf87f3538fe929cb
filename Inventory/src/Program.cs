/*
 * Connects a reader through an HID handle and prints every inventory event it raises until the
 * user presses Enter. It then stops reading, unsubscribes and disconnects. A non-zero Connect
 * result ends the program early, while a failed start is only reported and cleanup still runs.
 */
using System;
using Jalrinia;
using Jalrinia.Data;

namespace Inventory
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            int state;
            //Connect Device
            state = reader.Connect(new HidHandle());
            // Any non-zero state counts as failure, and the program waits for Enter so the message
            // stays visible.
            if (state != 0)
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
                return;
            }
            Console.WriteLine("Connect success");

            // Subscribing before StartInventory means events raised right after the start reach
            // the handler.
            reader.InventoryCallback += Reader_InventoryCallback;

            state = reader.StartInventory();
            if (state == 0)
            {
                Console.WriteLine("Start success");
            }
            else
            {
                Console.WriteLine("Start failed " + state);
            }
            Console.WriteLine("==========Press Enter to stop==========");

            Console.ReadLine();

            // StopInventory is called only while reading, which also covers the case where the
            // start failed.
            if (reader.IsReading)
            {
                reader.StopInventory();
            }
            // The handler is removed before Disconnect, so no further events are printed.
            reader.InventoryCallback -= Reader_InventoryCallback;
            reader.Disconnect();
            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
        }


        private static void Reader_InventoryCallback(object sender, InventoryCallbackEventArgs args)
        {
            Console.WriteLine(args.ToString());
        }
    }
}
