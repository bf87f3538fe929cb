/*
 * Connects a reader over serial port COM7 at 115200 baud, attaches a handler that prints each
 * heartbeat event, and turns on the module's heartbeat. After Enter is pressed, it sends a
 * heartbeat setting with Option 0, detaches the handler and disconnects, in that order.
 */
using System;

namespace Heartbeat
{
    class Program
    {
        static readonly Jalrinia.Reader reader = new Jalrinia.Reader();
        static void Main(string[] args)
        {
            // Zero means the connection succeeded; any other value goes to the failure branch.
            int connectRet = reader.Connect(new Jalrinia.SerialHandle("COM7", 115200));
            if(0 == connectRet)
            {
                Console.WriteLine("Connect success");
                // The handler is attached before the heartbeat is enabled, so events raised soon
                // after SetModuleInfo already have a subscriber.
                reader.HeartbeatCallback += new Jalrinia.Reader.HeartbeatHandler(Reader_HeartbeatCallback);
                Jalrinia.Data.ModuleInfo m = new Jalrinia.Data.ModuleInfo
                {
                    Type = Jalrinia.Data.Config.ModuleSettingType.TYPE_HEARTBEAT,
                    Data = 2000,
                    Option = 1
                };
                int ret = reader.SetModuleInfo(m);
                if(0 == ret)
                {
                    Console.WriteLine("Set heartbeat success");
                }
                else
                {
                    Console.WriteLine("Set heartbeat failed " + ret);
                }
                Console.WriteLine("==========Press Enter to stop==========");
                Console.ReadLine();
                // Same setting type as before, but with Option 0 and no Data.
                reader.SetModuleInfo(new Jalrinia.Data.ModuleInfo
                {
                    Type = Jalrinia.Data.Config.ModuleSettingType.TYPE_HEARTBEAT,
                    Option = 0
                });
                reader.HeartbeatCallback -= Reader_HeartbeatCallback;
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
        private static void Reader_HeartbeatCallback(object sender, Jalrinia.Data.HeartbeatCallbackEventArgs args)
        {
            // Each event is printed using the event args' own ToString text.
            Console.WriteLine(args.ToString());
        }
    }
}
