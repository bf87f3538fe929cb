/*
 * Tries one connection from the reader to a HID handle, prints success or the error code with its
 * message, then waits for Enter before disconnecting if the reader still reports a connection.
 */
using Jalrinia;
using System;

namespace Connect
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            HidHandle handle = new HidHandle();
            int rec = reader.Connect(handle);
            // Zero means success; any other value is an error code.
            if (rec == 0)
            {
                Console.WriteLine("Connect success");
            }
            else
            {
                Console.WriteLine(rec + "\t" + Jalrinia.Data.Config.ErrorCode.GetErrorMsg(rec));
            }
           
            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
            if (reader.IsConnected)
            {
                reader.Disconnect();
            }

        }
    }
}
