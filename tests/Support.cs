using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Jalrinia.Data;
using Jalrinia.Util;
using Xunit;

// The stand-in's ports are fixed, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalrinia.Tests
{
    public static class Paths
    {
        public static readonly string Root = FindRoot();

        /// <summary>The build configuration the tests run in, as in bin/Debug/net10.0/.</summary>
        public static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        public static readonly string StandIn = Path.Combine(Root, "stubs", "ReaderStandIn");

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Jalrinia.slnx"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static bool Eventually(Func<bool> condition, int ms = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>
    /// A process with its standard input open and its output gathered line by line.
    /// </summary>
    public sealed class Proc : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public Proc(string file, string arguments)
        {
            process = new Process
            {
                StartInfo = new ProcessStartInfo(file, arguments)
                {
                    WorkingDirectory = Paths.Root,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                }
            };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output
        {
            get { lock (lines) return string.Join("\n", lines); }
        }

        public int Count(string text)
        {
            lock (lines) return lines.Count(l => l.Contains(text));
        }

        public bool WaitFor(string text, int count = 1, int ms = 20000) => Paths.Eventually(() => Count(text) >= count, ms);

        public void Send(string line) => process.StandardInput.WriteLine(line);

        public bool WaitExit(int ms = 20000) => process.WaitForExit(ms);

        public void Dispose()
        {
            if (!process.HasExited) process.Kill(true);
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The reader stand-in, started fresh with the tags of its tags file.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly Proc Process;

        public StandIn()
        {
            Process = new Proc("dotnet", Path.Combine(Paths.StandIn, "bin", Paths.Configuration, "net10.0", "ReaderStandIn.dll"));
            Assert.True(Process.WaitFor("listening"), Process.Output);
        }

        public static Dictionary<string, string> Conf => File.ReadAllLines(Path.Combine(Paths.StandIn, "reader.conf"))
            .Where(l => l.Contains('=') && !l.StartsWith("#")).ToDictionary(l => l.Split('=')[0], l => l.Split('=')[1]);

        /// <summary>The fields of each line of the tags file: EPC, TID, user memory, passwords.</summary>
        public static List<string[]> Tags => File.ReadAllLines(Path.Combine(Paths.StandIn, "tags.txt"))
            .Where(l => !l.StartsWith("#")).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();

        public void Input(string line) => Process.Send(line);

        public void Dispose() => Process.Dispose();
    }

    /// <summary>
    /// A reader connected over TCP to a fresh stand-in, as the examples connect.
    /// </summary>
    public abstract class ReaderTest : IDisposable
    {
        protected readonly StandIn standIn = new StandIn();
        protected readonly Reader reader = new Reader();
        protected readonly NetworkHandle handle = new NetworkHandle("127.0.0.1");

        protected ReaderTest()
        {
            Assert.Equal(0, reader.Connect(handle));
        }

        public void Dispose()
        {
            if (reader.IsConnected) reader.Disconnect();
            standIn.Dispose();
        }
    }

    /// <summary>
    /// A transport whose replies come from a script: for each frame sent, the chunks to deliver.
    /// </summary>
    public class ScriptedHandle : IConnectHandle
    {
        private readonly Func<byte[], IEnumerable<byte[]>> script;
        private Action<byte[]> receive;

        public ScriptedHandle(Func<byte[], IEnumerable<byte[]>> script)
        {
            this.script = script;
        }

        /// <summary>A reply frame as the device builds it.</summary>
        public static byte[] Reply(byte cmd, byte[] data, byte state = 0)
        {
            var frame = new DataPacket(cmd, data).AryTranData;
            frame[3] = state;
            frame[frame.Length - 1] = Utils.CheckSum(frame, 0, frame.Length - 1);
            return frame;
        }

        public bool Connect() => true;

        public void Disonnect() { }

        public void OnReceive(Action<byte[]> action) => receive = action;

        public void SendData(byte[] data)
        {
            foreach (var chunk in script(data)) receive(chunk);
        }
    }
}
