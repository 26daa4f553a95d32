using System;
using System.Collections.Generic;
using System.Linq;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// The 14 blocks of one save slot, in the order they stand in the file.
    /// </summary>
    public class BlockDataCollection : List<BlockData>
    {
        /// <summary>
        /// Read from the trainer info block, so it is known only once every block is in: 0 is
        /// Ruby/Sapphire, 1 FireRed/LeafGreen, and any other value Emerald's security key.
        /// </summary>
        public GameCode GameCode
        {
            get
            {
                var code = BitConverter.ToUInt32(this.First(u => u.SectionID == SectionType.TRAINER_INFO).Raw, 0xAC);
                return code <= 1 ? (GameCode)code : GameCode.EMERALD;
            }
        }
    }
}
