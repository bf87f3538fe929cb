// Reader stand-in: plays the UHF RFID reader that the SDK (Jalrinia) and the examples drive,
// a device this machine lacks. It is not the project's code and does not call it.
//
// It listens on port 5051 (every command) and 5052 (the extended board's commands 0x40 to 0x4C)
// of the address in reader.conf, 127.0.0.1 by default, and keeps the state of one reader with the
// tags of tags.txt in its field. Each line "gpi N high" or "gpi N low" on standard input sets the
// level of input N.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ReaderStandIn
{
    /// <summary>
    /// One host connection; replies and reports go back on the connection they belong to.
    /// </summary>
    public class Connection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;

        /// <summary>Connected on port 5052, the extended board's port.</summary>
        public bool Extended { get; }

        public bool Alive { get; private set; } = true;

        public Connection(TcpClient client, bool extended)
        {
            this.client = client;
            stream = client.GetStream();
            Extended = extended;
        }

        public void Send(byte[] frame)
        {
            lock (stream)
            {
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    Alive = false;
                }
            }
        }

        public void Run(Device device)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            try
            {
                int count;
                while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(count));
                    foreach (var (frame, checkOk) in Frame.Extract(buffer))
                    {
                        device.Handle(this, frame, checkOk);
                    }
                }
            }
            catch (Exception)
            {
                // the host went away
            }
            Alive = false;
            client.Close();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            string dir = AppContext.BaseDirectory;
            var conf = File.ReadAllLines(Path.Combine(dir, "reader.conf"))
                .Where(l => l.Contains('=') && !l.StartsWith("#"))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            var device = new Device(conf, Tag.Load(Path.Combine(dir, "tags.txt")));
            var address = IPAddress.Parse(conf.TryGetValue("address", out var a) ? a : "127.0.0.1");

            Listen(device, address, 5051, false);
            Listen(device, address, 5052, true);
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(100);
                    device.Tick();
                }
            }) { IsBackground = true }.Start();
            Console.WriteLine($"Reader stand-in listening on {address}:5051 and {address}:5052");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "gpi" && int.TryParse(words[1], out int no) && (words[2] == "high" || words[2] == "low"))
                {
                    device.SetInput(no, words[2] == "high");
                    Console.WriteLine($"gpi {no} {words[2]}");
                }
                else
                {
                    Console.WriteLine("usage: gpi N high|low");
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Listen(Device device, IPAddress address, int port, bool extended)
        {
            var listener = new TcpListener(address, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var connection = new Connection(listener.AcceptTcpClient(), extended);
                    device.Add(connection);
                    new Thread(() => connection.Run(device)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
