using System;
using Jalrinia;

namespace CWOnOff
{
    class Program
    {
        private static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            //Connect the Reader by serial port at 115200 baud
            int retCode = reader.Connect(new SerialHandle("COM7", 115200));
            //If the value of retCode is 0, the Reader is connected successfully.
            if (retCode == 0)
            {
                // CwOff is sent whether or not CwOn succeeded, so a carrier left on is still
                // switched off.
                Console.WriteLine("Connect success");

                //CW_ON the continuous wave is turned on at 921.375MHZ
                retCode = reader.CwOn(2000, 921375);
                //If the value of retCode is 0, CW_ON is successful.
                if (retCode == 0)
                {
                    Console.WriteLine("CW On success");
                }

                //CW_OFF turn off the continuous wave.
                retCode = reader.CwOff();
                //If the value of retCode is 0, CW_OFF is successful.
                if (retCode == 0)
                {
                    Console.WriteLine("CW Off success");
                }

                //Disconnect a connection.
                Console.WriteLine("Press enter to exit.");
                // The reader stays connected until Enter is pressed. Disconnect runs only on this
                // branch, since a failed Connect leaves nothing to close.
                Console.ReadLine();
                //Close addition communication resources.
                reader.Disconnect();
            }
            //Connect error, print failure message
            else
            {
                Console.WriteLine("Connect failed");
                // Waits for Enter so the failure message can be read before the program ends.
                Console.ReadLine();
                return;
            }
        }
    }
}
