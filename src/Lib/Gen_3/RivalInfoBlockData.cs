using System.Collections;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Section 4, which holds the third copy of the seen flags.
    /// </summary>
    public class RivalInfoBlockData : BlockData
    {
        public RivalInfoBlockData(byte[] data, BlockDataCollection parent)
            : base(data, parent)
        {
        }

        public BitArray PokedexSeenC
        {
            get { return GetDexFlags(ForGame(0xC0C, 0xCA4, 0xB98)); }
            set { SetDexFlags(ForGame(0xC0C, 0xCA4, 0xB98), value); }
        }
    }
}
