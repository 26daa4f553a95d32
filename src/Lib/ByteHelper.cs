using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;

namespace PokeCrafter.Lib
{
    public class ByteHelper
    {
        /// <summary>
        /// Read file and get its contents as byte array
        /// </summary>
        /// <param name="file">Path to file stored in a string</param>
        /// <returns>File as byte array.</returns>
        public static byte[] StreamToByteArray(string file)
        {
            // FileMode.Open throws if the file does not exist. The whole file is read into memory.
            using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    fs.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the bytes at the listed positions in the order given. Repeated positions repeat
        /// bytes, and a position outside data throws.
        /// </summary>
        public static byte[] SubByteArray(byte[] data, params int[] bytePosition)
        {
            List<byte> buffer = new List<byte>(bytePosition.Length);
            foreach(int pos in bytePosition)
            {
                buffer.Add(data[pos]);
            }
            return buffer.ToArray();
        }

        public static byte[] SubByteArray(int start, int end, byte[] data)
        {
            // The end index is inclusive, so start 2 and end 5 give 4 bytes. Skip and Take stop at
            // the array end instead of throwing.
            return data.Skip(start)
                    .Take((end - start) + 1)
                    .ToArray();
        }

        /// <summary>
        /// Method for accessing range of bytes.
        /// </summary>
        /// <param name="start">0-based index. Can be treated as offset.</param>
        /// <param name="data">byte[] data containing the bytes.</param>
        /// <param name="size">Count of bytes to retrieve after start index</param>
        /// <returns></returns>
        public static byte[] SubByteArray(int start, byte[] data, int size)
        {
            // For example, start 4092 with size 4 covers bytes 4092 to 4095.
            return SubByteArray(start, start + size - 1, data);
        }

        /// <summary>
        /// Replace bytes between given byte[]
        /// </summary>
        public static void ReplaceBytes(byte[] rawData, int index, byte[] dataToReplace)
        {
            // There is no bounds check. Writing past the end of rawData throws, but only after the
            // bytes before that point were already written.
            int j = index;
            int i = 0;
            while (dataToReplace.Length > i)
            {
                rawData[j] = dataToReplace[i];
                i++;
                j++;
            }
        }

        /// <summary>
        /// Convert bits to 1 byte equivalent i.e. 0x0b11000000 = 192
        /// </summary>
        /// <param name="bits">collections of bits in the form {1, 1, 0, 0, 0, ...}</param>
        /// <returns>byte representing bits (Broken dependent on machine. 
        /// Make sure that you store it correctly)</returns>
        public static byte BitToByte(BitArray bits)
        {
            // Fewer than 8 bits is accepted, and the missing high bits count as zero.
            if (bits.Count > 8)
                throw new Exception("Bits is not equal to 8-bit");

            // Bit index 0 is the least significant, so {1, 1, 0, 0, 0, 0, 0, 0} gives 3.
            byte power = 1; // start at 2^0
            byte final = 0; // final byte value

            foreach(bool b in bits)
            {
                if(b)
                    final += power;

                // After the eighth bit the byte power wraps to 0, but the loop has ended by then.
                power *= 2; // 2^1, 2^2 ... 
            }

            return final;
        }

        /// <summary>
        /// Convert BitArray contents to the equivalent bytes, least significant bit first.
        /// </summary>
        /// <param name="bits">BitArray to convert</param>
        public static byte[] BitToByteArray(BitArray bits)
        {
            // Up to 64 bits fit in one ulong, with bit 0 as the least significant.
            if (bits.Count <= 64)
            {
                ulong power = 1;
                ulong final = 0;

                foreach (bool b in bits)
                {
                    if (b)
                        final += power;

                    power *= 2;
                }

                // For 8, 16 and 32 bits the result is exactly that many bytes. BitConverter uses
                // machine byte order, so bit 0 lands in the first byte only on little-endian
                // machines.
                if (bits.Count == 8)
                {
                    return new byte[] { (byte)final };
                }
                else if (bits.Count == 16)
                {
                    return BitConverter.GetBytes((ushort)final);
                }
                else if (bits.Count == 32)
                {
                    return BitConverter.GetBytes((uint)final);
                }
                else
                {
                    // Other counts round up to whole bytes, so 12 bits give 2 bytes.
                    return BitConverter.GetBytes(final).Take((bits.Count + 7) / 8).ToArray();
                }
            }
            else
            {
                // Longer arrays are converted in 64-bit chunks and the bytes are appended in
                // order. For example, 72 bits give 8 bytes and then 1.
                List<bool> buffer = new List<bool>(bits.Count);
                foreach (bool b in bits)
                {
                    buffer.Add(b);
                }
                List<byte> data = new List<byte>();

                while (buffer.Count > 0)
                {
                    if (buffer.Count >= 64)
                    {
                        BitArray b2 = new BitArray(buffer.Take(64).ToArray());
                        data.AddRange(BitToByteArray(b2));
                        buffer.RemoveRange(0, 64);
                    }
                    else
                    {
                        BitArray b2 = new BitArray(buffer.ToArray());
                        data.AddRange(BitToByteArray(b2));
                        buffer.Clear();
                    }
                }

                return data.ToArray();
            }
        }

        /// <summary>
        /// Get a subset of bits
        /// </summary>
        /// <param name="bits">BitArray containing the bits</param>
        /// <param name="offset">How many bits to skip.</param>
        /// <param name="count">Total bits after offset.</param>
        /// <returns></returns>
        public static BitArray SubBit(BitArray bits, int offset, int count)
        {
            // An empty input gives count false bits. Otherwise offset + count past the end of bits
            // throws.
            if (bits.Count == 0)
                return new BitArray(count);

            BitArray final = new BitArray(count);
            for(int i = 0; i < count; i++)
            {
                final[i] = bits[offset + i];
            }

            return final;
        }

        /// <summary>
        /// Revert BitArray contents i.e. 
        /// [0, 1, 0, 0, 1, 0, 0, 0] becomes [0, 0, 0, 1, 0, 0, 1, 0]
        /// </summary>
        /// <param name="bits">BitArray to revert its contents</param>
        public static void ReverseBits(BitArray bits)
        {
            // The array is copied first, because writing into bits while reading them would
            // overwrite values not yet read.
            bool[] copy = new bool[bits.Count];
            bits.CopyTo(copy, 0);

            int index = 0;
            foreach (bool c in copy.Reverse())
            {
                bits[index] = c;
                index++;
            }
        }

        /// <summary>
        /// Insert bit(s) from 0 (right most bit) to left
        /// </summary>
        /// <param name="data">Byte containing bit(s)</param>
        /// <param name="bits">Bits to insert into byte</param>
        /// <param name="offset">Bit position where bits begins</param>
        /// <returns></returns>
        public static byte InsertBit(byte data, BitArray bits, int offset)
        {
            // In a BitArray built from a byte, index 0 is the rightmost bit. offset + bits.Count
            // above 8 throws.
            byte[] emptyByte = new byte[] { data };
            BitArray byteToBit = new BitArray(emptyByte);
            for (int i = 0; i < bits.Count; i++)
            {
                byteToBit[offset + i] = bits[i];
            }
            return BitToByte(byteToBit);
        }

        public static byte[] InsertBit(byte[] data, BitArray bits, int offset)
        {
            // A length of 1, 2, 4 or 8 bytes comes back unchanged. Other lengths go through the
            // rounding or chunking in BitToByteArray.
            BitArray byteToBit = new BitArray(data);
            for (int i = 0; i < bits.Count; i++)
            {
                byteToBit[offset + i] = bits[i];
            }
            return BitToByteArray(byteToBit);
        }
    }
}
