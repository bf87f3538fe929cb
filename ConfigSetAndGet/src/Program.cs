/*
 * Connects to a reader through a HID handle, writes antenna, query, Q, RF mode and FastId
 * settings, then reads back version, hardware, antenna 0, query, Q, frequency and FastId. Every
 * call returns an int, and 0 is treated as success, so a nonzero result prints nothing and the
 * sequence simply continues. The program waits for Enter before disconnecting.
 */
using System;
using Jalrinia;
using Jalrinia.Data;
using Jalrinia.Data.Config;

namespace ConfigSetAndGet
{
    class Program
    {
        /// <summary>
        /// Define reader object
        /// </summary>
        static readonly Reader reader = new Reader();

        static void Main(string[] args)
        {
            // A return of 0 means the reader is connected; all later calls use the same return
            // convention and the same static reader.
            int ret = reader.Connect(new HidHandle());
            if (ret == 0)
            {
                Console.WriteLine("Connect success");

                Console.WriteLine("↓↓↓↓↓↓↓↓↓↓ Param Set ↓↓↓↓↓↓↓↓↓↓");

                // AntId and Enable are not set here, so they keep whatever a new AntConfig starts
                // with; the message assumes that is antenna 0.
                ret = reader.SetAntConfig(new AntConfig() { Power = 2500, DwellTime = 1000 });
                if (ret == 0)
                {
                    Console.WriteLine("Set Ant 0 Config success");
                }

                // Antenna 1 is named and enabled explicitly, with the same power and dwell time as
                // the first call.
                ret = reader.SetAntConfig(new AntConfig() { Power = 2500, AntId = 1, Enable = true, DwellTime = 1000 });
                if (ret == 0)
                {
                    Console.WriteLine("Set Ant 1 Config success");
                }

                ret = reader.SetQuery(new Query() { Session = Jalrinia.Data.Config.Session.S0, Target = Jalrinia.Data.Config.Target.B });
                if (ret == 0)
                {
                    Console.WriteLine("Set query success");
                }

                // The initial Q of 5 lies inside the Min 0 to Max 9 range given alongside it.
                ret = reader.SetQ(new QValue() { Init = 5, Max = 9, Min = 0 });
                if (ret == 0)
                {
                    Console.WriteLine("Set Q success");
                }

                ret = reader.SetRFMode(RFMode.MODE_102);
                if (ret == 0)
                {
                    Console.WriteLine("Set RF Mode success");
                }

                ret = reader.SetFastId(false);
                if (ret == 0)
                {
                    Console.WriteLine("Set fastid success");
                }


                Console.WriteLine("\n\n↓↓↓↓↓↓↓↓↓↓ Param Get ↓↓↓↓↓↓↓↓↓↓");

                // The value is filled as an out argument and printed only when the call returns 0, so
                // the default is never shown.
                VersionInfo version = default(VersionInfo);
                ret = reader.GetVersion(out version);
                if (ret == 0)
                {
                    Console.WriteLine(version.ToString());
                }

                HardwareInfo hardware = default(HardwareInfo);
                ret = reader.GetHardwareInfo(out hardware);
                if (ret == 0)
                {
                    Console.WriteLine(hardware.ToString());
                }

                AntConfig ant = default(AntConfig);
                // Only antenna 0 is read back, so the antenna 1 settings written above are not
                // echoed.
                ret = reader.GetAntConfig(0, out ant);
                if (ret == 0)
                {
                    Console.WriteLine(ant.ToString());
                }
                

                Query query = default(Query);
                ret = reader.GetQuery(out query);
                if (ret == 0)
                {
                    Console.WriteLine(query.ToString());
                }

                QValue q = default(QValue);
                ret = reader.GetQ(out q);
                if (ret == 0)
                {
                    Console.WriteLine(q.ToString());
                }

                Frequency frequency = default(Frequency);
                // Frequency is never set in this program, so this shows whatever the device
                // currently holds.
                ret = reader.GetFrequency(out frequency);
                if (ret == 0)
                {
                    Console.WriteLine(frequency.ToString());
                }

                
                bool fastid = default(bool);
                ret = reader.GetFastId(out fastid);
                if (ret == 0)
                {
                    Console.WriteLine("FastId: " + fastid.ToString());
                }


                Console.WriteLine("Press enter to exit.");
                // The connection stays open while waiting for Enter, and Disconnect runs only
                // afterwards.
                Console.ReadLine();

                reader.Disconnect();

            }
            else
            {
                Console.WriteLine("Connect failed");
                // Disconnect is not called on this path because no connection was made.
                Console.ReadLine();
            }



        }
    }
}
