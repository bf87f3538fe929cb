/*
 * Console demo that connects a reader through a HID handle, subscribes two handlers, starts an
 * inventory tied to a GPI trigger, waits for Enter, stops the inventory if it is still running,
 * then unsubscribes and disconnects. Each reader call signals success with 0, and any other value
 * is printed as the failure code.
 */
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;
using System;

namespace TriggerInventory
{
   internal class Program
   {
      private static readonly Reader reader = new Reader();

      private static void Main(string[] args)
      {
         int result = reader.Connect(new HidHandle());
         if (result == 0)
         {
            Console.WriteLine("Connect success");
            // Both handlers are attached before the inventory starts, so reports raised once it
            // runs reach the console.
            reader.TriggerEventCallback += Reader_TriggerEventCallback;
            reader.InventoryCallback += Reader_TriggerInventoryCallback;

            TriggerInventoryConfig config = new TriggerInventoryConfig
            {
               Gpi = GPI.GPI_0,
               Mode = TriggerMode.DEFAULT,
               Power = 1500,
               Data = Content.EPC_TID,
            };

            result = reader.StartTriggerInventory(config);
            if (result == 0)
            {
               Console.WriteLine("Start success");
            }
            else
            {
               Console.WriteLine("Start failed " + result.ToString());
            }

            Console.WriteLine("==========Press Enter to stop==========");
            Console.ReadLine();
            // Stop is sent only while IsReading is true; otherwise stopping is skipped and
            // teardown continues.
            if (reader.IsReading)
            {
               result = reader.StopTriggerInventory();
               if (result == 0)
               {
                  Console.WriteLine("Stop success");
               }
               else
               {
                  Console.WriteLine("Stop failed " + result.ToString());
               }
            }

            // Removing the handlers undoes the earlier subscriptions before disconnecting.
            reader.TriggerEventCallback -= Reader_TriggerEventCallback;
            reader.InventoryCallback -= Reader_TriggerInventoryCallback;
            reader.Disconnect();
            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
         }
         else
         {
            // No handlers were attached on this path, so there is nothing to undo.
            Console.WriteLine("Connect failed");
            Console.ReadLine();
         }
      }

      private static void Reader_TriggerInventoryCallback(object sender, InventoryCallbackEventArgs args)
      {
         Console.WriteLine(args.ToString());
      }

      private static void Reader_TriggerEventCallback(object sender, TriggerEventCallbackEventArgs args)
      {
         Console.WriteLine(args.ToString());
      }
   }
}
