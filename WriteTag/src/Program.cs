/*
 * Connects to a serial tag reader, selects one tag by its EPC, then overwrites that tag's EPC and
 * reports the result on the console. The selection is set before the write so that only the
 * matching tag is written.
 */
using System;
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;

namespace WriteTag
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            // Connect serial port, parameter is port and baud rate.
            var code = reader.Connect(new SerialHandle("COM7", 115200));
            // A nonzero code means the connection failed, and the program exits here without
            // calling Disconnect.
            if (code != 0)
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
                return;
            }

            Console.WriteLine("Connect success");

            // EPC to write
            var epc = "E2803821200060260438FA80";

            // Set select mode.
            reader.SetSelectMode(Select.SELECT_ASSERTED);

            // Set select config, select the tag to write.
            reader.SelectTag(new SelectConfig
            {
                MemBank = MemBank.EPC,
                Data = epc
            });

            // Write config.
            code = reader.WriteTag(new WriteConfig
            {
                Password = "00000000",
                MemBank = MemBank.EPC,
                WordAddress = 2,
                WordLength = 6,
                Data = "0123456789ABCDEF00000001"
            });

            // Only a zero code prints success, and any other write result prints nothing. The six
            // words written from word 2 match the 24 hex digits of Data.
            if (code == 0)
            {
                Console.WriteLine("Write success");
            }

            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
            reader.Disconnect();
        }
    }
}
