/*
 * Runs a reader through four inventory modes in turn from the console. It connects over an HID
 * handle and attaches a handler that prints each inventory event. It then starts weak-tag,
 * multi-tag, few-tag and custom inventories one after another, and each runs until Enter is
 * pressed. A mode is stopped only when IsReading reports an active read. If Connect returns
 * non-zero, no inventory is attempted.
 */
using System;
using Jalrinia;
using Jalrinia.Data;

namespace CustomInventory
{
	class Program
	{
		/// <summary>
		/// One reader instance serves Main and the event handler for the whole run.
		/// </summary>
		static readonly Reader reader = new Reader();

		static void Main(string[] args)
		{
			// Zero from Connect and from each Start call is taken as success.
			int result = reader.Connect(new HidHandle());
			if (result == 0)
			{
				Console.WriteLine("Connect success");
				reader.InventoryCallback += Reader_InventoryCallback;

				// Start weak tag inventory.
				result = reader.StartWeakTagInventory(1500, 100);
				if (result == 0)
				{
					Console.WriteLine("开始弱标盘点，按Enter停止");
					Console.ReadLine();
				}
				// This is checked even when the start failed, so a stop is only sent while a read
				// is active.
				if (reader.IsReading)
				{
					reader.StopWeakTagInventory();
					Console.WriteLine("弱标盘点已停止，按Enter开始多标签盘点");
					Console.ReadLine();
				}

				// Start multi tag inventory.
				result = reader.StartMultiTagInventory(2500, 100);
				if (result == 0)
				{
					Console.WriteLine("开始多标签盘点，按Enter停止");
					Console.ReadLine();
				}
				if (reader.IsReading)
				{
					reader.StopMultiTagInventory();
					Console.WriteLine("多标签盘点已停止，按Enter开始少标签盘点");
					Console.ReadLine();
				}

				// Start few tag inventory.
				result = reader.StartFewTagInventory(2500);
				if (result == 0)
				{
					Console.WriteLine("开始少标签盘点，按Enter停止");
					Console.ReadLine();
				}
				if (reader.IsReading)
				{
					reader.StopFewTagInventory();
					Console.WriteLine("少标盘点已停止，按Enter开始自定义盘点");
					Console.ReadLine();
				}

				// Start custom inventory.
				result = reader.StartCustomInventory(new CustomInventoryConfig()
				{
					Session = Jalrinia.Data.Config.Session.S1,
					Target = Jalrinia.Data.Config.Target.A,
					RfMode = Jalrinia.Data.Config.RFMode.MODE_1,
					QInit = 5, // Start q value.
					QMax = 9, // Max q value.
					FastId = true
				});
				if (result == 0)
				{
					Console.WriteLine("开始自定义盘点，按Enter停止");
					Console.ReadLine();
				}
				if (reader.IsReading)
				{
					reader.StopCustomInventory();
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

		/// <summary>
		/// Runs once for each inventory event the reader raises, printing whatever the event args'
		/// ToString yields.
		/// </summary>
		private static void Reader_InventoryCallback(object sender, InventoryCallbackEventArgs args)
		{
			Console.WriteLine(args.ToString());
		}
	}
}
