using System;
using System.Text;

namespace Jalrinia.Util
{
    /// <summary>
    /// Byte helpers for the frame. Multi-byte numbers are big-endian, high byte first. The check
    /// byte is the two's complement of the sum of the bytes from LEN to the end of the data, head
    /// excluded, so those bytes and the check add up to zero.
    /// </summary>
    public static class Utils
    {
        public static byte[] HexStringToBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length >> 1];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i << 1, 2), 16);
            }
            return bytes;
        }

        public static string BytesToHexString(byte[] bytes, int start, int len)
        {
            StringBuilder builder = new StringBuilder(len << 1);
            for (int i = start; i < start + len; i++)
            {
                builder.Append(bytes[i].ToString("X2"));
            }
            return builder.ToString();
        }

        public static byte[] Int16Tobytes(int value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] Int32Tobytes(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Unsigned 16-bit value at start.
        /// </summary>
        public static int BytesToInt16(byte[] bytes, int start)
        {
            return bytes[start] << 8 | bytes[start + 1];
        }

        public static int BytesToInt32(byte[] bytes, int start)
        {
            return bytes[start] << 24 | bytes[start + 1] << 16 | bytes[start + 2] << 8 | bytes[start + 3];
        }

        /// <summary>
        /// Signed 16-bit value at start, such as an RSSI in hundredths.
        /// </summary>
        public static int Bytes2SignInt(byte[] bytes, int start)
        {
            return (short)BytesToInt16(bytes, start);
        }

        public static byte[] ASCIIToBytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        public static string BytesToASCII(byte[] bytes, int start, int len)
        {
            return Encoding.ASCII.GetString(bytes, start, len);
        }

        public static byte[] MergeBytes(byte[] first, byte[] second)
        {
            byte[] merged = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, merged, 0, first.Length);
            Buffer.BlockCopy(second, 0, merged, first.Length, second.Length);
            return merged;
        }

        /// <summary>
        /// start is the frame head and len counts the bytes from it up to the check slot.
        /// </summary>
        public static byte CheckSum(byte[] bytes, int start, int len)
        {
            int sum = 0;
            for (int i = start + 1; i < start + len; i++)
            {
                sum += bytes[i];
            }
            return (byte)(~sum + 1);
        }

        public static bool VerifyChecksum(byte[] frame)
        {
            return CheckSum(frame, 0, frame.Length - 1) == frame[frame.Length - 1];
        }

        public static void ZeroByte(ref byte[] bytes)
        {
            Array.Clear(bytes, 0, bytes.Length);
        }
    }
}
