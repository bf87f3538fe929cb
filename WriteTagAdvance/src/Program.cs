/*
 * Connects to a reader through a HID handle and, only when that returns 0, sets a select mode and
 * EPC filter, writes a data string to the EPC bank, and prints the resulting tag or an error
 * message. The reader is disconnected only on the connected path, after Enter is pressed.
 */
using System;
using Jalrinia;
using Jalrinia.Data;
using Config = Jalrinia.Data.Config;

namespace WriteTagAdvance {
    class Program {
        private static readonly Reader reader = new Reader();
        static void Main(string[] args) {
            int result = reader.Connect(new HidHandle());
            if (result == 0) {
                Console.WriteLine("Connect success");

                string tagA_epc = "0123456789ABCDEF0002";
                // Twenty hex characters give 80 bits, which matches WordLength 5 at four hex
                // digits per word.
                string data = "0123456789ABCDEF0001";
                // WriteTagAdvance must assign its out argument, so this instance is replaced by
                // the call.
                OperationTag operationTag = new OperationTag();
                reader.SetSelectMode(Config.Select.SELECT_ASSERTED);
                reader.SelectTag(new SelectConfig {MemBank = Config.MemBank.EPC, Data = tagA_epc});
                result = reader.WriteTagAdvance(new WriteConfig {
                        Password = "00000000",
                        MemBank = Config.MemBank.EPC,
                        WordAddress = 2,
                        WordLength = 5,
                        Data = data,
                        WriteType = Config.WriteType.WRITE_ONLY_UPDATE_NON_GS1
                    },
                    out operationTag);
                if (result == 0) {
                    Console.WriteLine($"Write success");
                    Console.WriteLine(operationTag.ToString());
                } else {
                    // Any nonzero result is turned into text by GetErrorMsg.
                    Console.WriteLine(Config.ErrorCode.GetErrorMsg(result));
                }

                Console.WriteLine("Press enter to exit.");
                Console.ReadLine();
                reader.Disconnect();
            } else {
                Console.WriteLine("Connect failed");
                Console.ReadLine();
            }
        }
    }
}
