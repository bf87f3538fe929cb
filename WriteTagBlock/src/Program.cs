/*
 * Connects to a reader over a HID handle, selects a tag by its current EPC, then writes a new EPC
 * into the EPC bank. It prints the error text or the resulting tag, and disconnects after Enter.
 */
using System;

namespace WriteTagBlock
{
    class Program
    {
        private static readonly Jalrinia.Reader reader = new Jalrinia.Reader();

        static void Main(string[] args)
        {
            // If the connection fails, the program waits for Enter and exits without touching any
            // tag.
            int errorCode = reader.Connect(new Jalrinia.HidHandle());
            if (errorCode != Jalrinia.Data.Config.ErrorCode.SUCCESS)
            {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
                return;
            }

            Console.WriteLine("Connect success");

            String currentEpc = "0123456789ABCDEF0002";
            String newEpc = "0123456789ABCDEF0001";

            reader.SetSelectMode(Jalrinia.Data.Config.Select.SELECT_ASSERTED);
            // The selection is set up before the write call and matches on the current EPC in the
            // EPC bank.
            reader.SelectTag(new Jalrinia.Data.SelectConfig
            {
                MemBank = Jalrinia.Data.Config.MemBank.EPC,
                Data = currentEpc
            });

            Jalrinia.Data.OperationTag operationTag = new Jalrinia.Data.OperationTag();
            // Five 16-bit words hold the 20 hex characters of newEpc.
            errorCode = reader.WriteTagBlock(new Jalrinia.Data.WriteConfig
            {
                Password = "00000000",
                MemBank = Jalrinia.Data.Config.MemBank.EPC,
                WordAddress = 2,
                WordLength = 5,
                Data = newEpc
            }, out operationTag);

            if (errorCode != Jalrinia.Data.Config.ErrorCode.SUCCESS)
                Console.WriteLine(Jalrinia.Data.Config.ErrorCode.GetErrorMsg(errorCode));
            else
            {
                Console.WriteLine("Write success");
                Console.WriteLine(operationTag.ToString());
            }

            // Disconnect runs after either write outcome, but not after the failed connect above.
            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
            reader.Disconnect();
        }
    }
}
