/*
 * Opens a serial connection to a reader, sets an EPC select filter from a fixed mask, then reads
 * EPC and TID memory four times over different word ranges, printing each read whose status code
 * is zero.
 */
using System;
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;

namespace ReadTag
{
    internal class Program
    {
        private static readonly Reader reader = new Reader();

        private static void Main(string[] args)
        {
            var ret = reader.Connect(new SerialHandle("COM7", 115200));
            // A zero return counts as success here and in every ReadTag check below.
            if (ret == 0)
            {
                Console.WriteLine("Connect success");
                var maskEpc = "E2803821200060260438FA80";
                // Select mode and filter are set before any read, so all four reads run after
                // them.
                reader.SetSelectMode(Select.SELECT_ASSERTED);
                reader.SelectTag(new SelectConfig { MemBank = MemBank.EPC, Data = maskEpc });
                string epc = null;
                string tid = null;
                ret = reader.ReadTag(new ReadConfig { Password = "00000000", MemBank = MemBank.EPC }, out epc);
                if (ret == 0)
                {
                    Console.WriteLine($"EPC = {epc}");
                }
                // Reuses epc; each read overwrites it, and a failed read's value is never printed.
                ret = reader.ReadTag(new ReadConfig { MemBank = MemBank.EPC, WordLength = 1 }, out epc);
                if (ret == 0)
                {
                    Console.WriteLine($"EPC = {epc}");
                }
                ret = reader.ReadTag(new ReadConfig { MemBank = MemBank.EPC, WordAddress = 2, WordLength = 4 }, out epc);
                if (ret == 0)
                {
                    Console.WriteLine($"EPC = {epc}");
                }
                ret = reader.ReadTag(new ReadConfig { MemBank = MemBank.TID, WordAddress = 0, WordLength = 6 }, out tid);
                if (ret == 0)
                {
                    Console.WriteLine($"TID = {tid}");
                }
                Console.WriteLine("Press enter to exit.");
                Console.ReadLine();

                // Disconnect runs only after a successful connect; the failure branch just waits
                // for Enter.
                reader.Disconnect();
            }
            else
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
            }
        }
    }
}
