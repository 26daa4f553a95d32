using System;
using System.Collections;
using System.Text;
using Caliburn.Micro;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Base class for data block in gen 3 save games.
    /// </summary>
    public class BlockData : PropertyChangedBase, IBlockData
    {
        /// <summary>
        /// A block must be exactly 4096 bytes. The header fields occupy bytes 4084 to 4095.
        /// </summary>
        public BlockData(byte[] data, BlockDataCollection parent)
        {
            if (data.Length != 4096)
            {
                throw new Exception("Block not equals to 4096 bytes");
            }

            // This keeps the caller's array, not a copy, so setters write straight into it.
            Raw = data;
            Parent = parent;
        }

        public byte[] Raw
        {
            get;
            set;
        }

        public BlockDataCollection Parent
        {
            get;
            set;
        }

        /// <summary>
        /// A 4-byte value at 4092 to 4095, read and written in machine byte order.
        /// </summary>
        public uint SaveIndex
        {
            get
            {
                return BitConverter.ToUInt32(ByteHelper.SubByteArray(4092, Raw, 4), 0);
            }
            set 
            {
                byte[] data = BitConverter.GetBytes(value);
                ByteHelper.ReplaceBytes(Raw, 4092, data);
            }
        }

        /// <summary>
        /// Two bytes at 4084; the checksum follows immediately at 4086.
        /// </summary>
        public SectionType SectionID
        {
            get
            {
                return (SectionType)BitConverter.ToUInt16(ByteHelper.SubByteArray(4084, Raw, 2), 0);
            }
            set
            {
                byte[] a = BitConverter.GetBytes((ushort)value);
                ByteHelper.ReplaceBytes(Raw, 4084, a);
            }
        }

        public ushort Checksum
        {
            get 
            { 
                return BitConverter.ToUInt16(
                ByteHelper.SubByteArray(4086, Raw, 2), 0); 
            }
            set
            {
                byte[] data = BitConverter.GetBytes(value);
                ByteHelper.ReplaceBytes(Raw, 4086, data);
            }
        }

        public virtual UInt16 CalculateChecksum()
        {
            uint checksum = 0;
            // Only the first size bytes are summed, as 32-bit words, where size is the content
            // length for this section.
            int size = SectionIdTable.GetContents(SectionID);
            for (int i = 0; i < size; i += 4)
            {
                // The uint sum wraps modulo 2^32 in the default unchecked context.
                checksum += BitConverter.ToUInt32(Raw, i);
            }
            //Fold the 32-bit sum into 16 bits by adding its upper half to its lower half
            //example if checksum = 0x00045629, the result is 0x5629 + 0x0004
            byte[] hexSplit = BitConverter.GetBytes(checksum);
            //lower 16 bits
            UInt16 part1 = BitConverter.ToUInt16(hexSplit, 0);
            //upper 16 bits
            UInt16 part2 = BitConverter.ToUInt16(hexSplit, 2);
            // The cast drops any carry, so 0xFFFF + 0x0001 gives 0x0000.
            return (UInt16) (part1 + part2);
        }

        /// <summary>
        /// Picks the value that the save's game uses, such as a field's offset.
        /// </summary>
        protected T ForGame<T>(T rubySapphire, T emerald, T fireRedLeafGreen)
        {
            switch (Parent.GameCode)
            {
                case GameCode.RUBY_SAPPHIRE:
                    return rubySapphire;
                case GameCode.FIRERED_LEAFGREEN:
                    return fireRedLeafGreen;
                default:
                    return emerald;
            }
        }

        /// <summary>
        /// The 49 bytes of Pokédex flags at offset; index n - 1 is national number n.
        /// </summary>
        protected BitArray GetDexFlags(int offset)
        {
            return new BitArray(ByteHelper.SubByteArray(offset, Raw, 49));
        }

        protected void SetDexFlags(int offset, BitArray flags)
        {
            ByteHelper.ReplaceBytes(Raw, offset, ByteHelper.BitToByteArray(flags));
        }

        public virtual byte[] GetFinalData()
        {
            // The checksum is recomputed first so the returned bytes match their current contents.
            // Raw is returned itself, not a copy.
            Checksum = CalculateChecksum();
            return Raw;
        }
    }
}
