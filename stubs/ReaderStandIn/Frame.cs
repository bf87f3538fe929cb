// Part of the reader stand-in (see Program.cs): the frame A0 LEN ADDR STATE CMD DATA... CHK, its
// numbers and its check byte, computed here on their own.
using System.Collections.Generic;

namespace ReaderStandIn
{
    public static class Frame
    {
        public const byte HEAD = 0xA0;

        /// <summary>
        /// LEN counts ADDR through CHK. The check byte makes LEN through CHK add up to zero.
        /// </summary>
        public static byte[] Build(byte address, byte state, byte cmd, byte[] data)
        {
            var frame = new byte[data.Length + 6];
            frame[0] = HEAD;
            frame[1] = (byte)(data.Length + 4);
            frame[2] = address;
            frame[3] = state;
            frame[4] = cmd;
            data.CopyTo(frame, 5);
            frame[frame.Length - 1] = Check(frame, frame.Length - 1);
            return frame;
        }

        /// <summary>
        /// The two's complement of the sum of bytes 1 to count - 1.
        /// </summary>
        public static byte Check(byte[] frame, int count)
        {
            int sum = 0;
            for (int i = 1; i < count; i++)
            {
                sum += frame[i];
            }
            return (byte)-sum;
        }

        /// <summary>
        /// Takes every whole frame off the front of buffer, leaving a partial one for the next
        /// read. A frame whose check byte is wrong comes back with checkOk false.
        /// </summary>
        public static List<(byte[] frame, bool checkOk)> Extract(List<byte> buffer)
        {
            var frames = new List<(byte[], bool)>();
            while (true)
            {
                int head = buffer.IndexOf(HEAD);
                if (head < 0)
                {
                    buffer.Clear();
                    return frames;
                }
                buffer.RemoveRange(0, head);
                if (buffer.Count < 2) return frames;
                int total = buffer[1] + 2;
                if (total < 7)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                if (buffer.Count < total) return frames;
                var frame = buffer.GetRange(0, total).ToArray();
                bool ok = Check(frame, total - 1) == frame[total - 1];
                buffer.RemoveRange(0, ok ? total : 1);
                frames.Add((frame, ok));
            }
        }

        public static int ReadInt16(byte[] bytes, int index) => bytes[index] << 8 | bytes[index + 1];

        public static int ReadInt32(byte[] bytes, int index) =>
            bytes[index] << 24 | bytes[index + 1] << 16 | bytes[index + 2] << 8 | bytes[index + 3];

        public static byte[] Int16(int value) => new[] { (byte)(value >> 8), (byte)value };

        public static byte[] Int32(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
