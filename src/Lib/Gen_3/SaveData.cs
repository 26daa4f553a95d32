using System;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// A Gen 3 save file (two slots of 14 blocks, then data not edited here), read from its newer
    /// slot.
    /// </summary>
    public class SaveData : ISaveData
    {
        private const int BlockSize = 4096;
        private const int SlotSize = 14 * BlockSize;

        private readonly byte[] _raw;
        private readonly int _slotOffset;

        public SaveData(byte[] data)
        {
            _raw = data;
            // Every block of a slot carries the slot's save index; the higher one is newer.
            _slotOffset = BitConverter.ToUInt32(data, SlotSize + 0xFFC) > BitConverter.ToUInt32(data, 0xFFC) ? SlotSize : 0;

            BlockDataCollection = new BlockDataCollection();
            for (int i = 0; i < 14; i++)
            {
                var block = ByteHelper.SubByteArray(_slotOffset + i * BlockSize, data, BlockSize);
                BlockDataCollection.Add(CreateBlock(block));
            }
        }

        public string Generation
        {
            get { return "3"; }
        }

        public BlockDataCollection BlockDataCollection { get; private set; }

        /// <summary>
        /// The blocks are rotated, so each one's class follows its section ID.
        /// </summary>
        private BlockData CreateBlock(byte[] block)
        {
            switch ((SectionType)BitConverter.ToUInt16(block, 0xFF4))
            {
                case SectionType.TRAINER_INFO:
                    return new TrainerInfoBlockData(block, BlockDataCollection);
                case SectionType.TEAM_AND_ITEMS:
                    return new TeamAndItemsBlockData(block, BlockDataCollection);
                case SectionType.UNKNOWN_1:
                    return new NationalPokedexBAndCBlockData(block, BlockDataCollection);
                case SectionType.RIVAL_INFO:
                    return new RivalInfoBlockData(block, BlockDataCollection);
                default:
                    return new BlockData(block, BlockDataCollection);
            }
        }

        /// <summary>
        /// The whole file: each block, checksum recomputed, where it was read; the other slot and
        /// the rest of the file unchanged.
        /// </summary>
        public byte[] GetFinalData()
        {
            var data = (byte[])_raw.Clone();
            for (int i = 0; i < BlockDataCollection.Count; i++)
            {
                IBlockData block = BlockDataCollection[i];
                ByteHelper.ReplaceBytes(data, _slotOffset + i * BlockSize, block.GetFinalData());
            }

            return data;
        }
    }
}
