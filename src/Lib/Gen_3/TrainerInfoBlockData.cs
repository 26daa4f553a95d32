using System;
using System.Collections;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Section 0: the trainer's name and IDs, the security key, the owned flags and the first copy
    /// of the seen flags.
    /// </summary>
    public class TrainerInfoBlockData : BlockData
    {
        public TrainerInfoBlockData(byte[] data, BlockDataCollection parent)
            : base(data, parent)
        {
        }

        public string Name
        {
            get { return TextEncoding.GetString(ByteHelper.SubByteArray(0x00, Raw, 8)); }
        }

        public ushort PublicTrainerId
        {
            get { return BitConverter.ToUInt16(Raw, 0x0A); }
        }

        public ushort SecretTrainerId
        {
            get { return BitConverter.ToUInt16(Raw, 0x0C); }
        }

        /// <summary>
        /// Emerald keeps its key in the game code word, FireRed/LeafGreen at 0xF20; Ruby/Sapphire
        /// use none.
        /// </summary>
        public uint SecurityKey
        {
            get { return ForGame(0u, BitConverter.ToUInt32(Raw, 0xAC), BitConverter.ToUInt32(Raw, 0xF20)); }
        }

        public BitArray PokedexOwned
        {
            get { return GetDexFlags(0x28); }
            set { SetDexFlags(0x28, value); }
        }

        public BitArray PokedexSeenA
        {
            get { return GetDexFlags(0x5C); }
            set { SetDexFlags(0x5C, value); }
        }

        /// <summary>
        /// Ruby/Sapphire/Emerald mark the unlock with 0xDA at 0x1A, FireRed/LeafGreen with 0xB9 at
        /// 0x1B; locking writes 0.
        /// </summary>
        public bool NationalPokedexAUnlocked
        {
            get { return Raw[ForGame(0x1A, 0x1A, 0x1B)] == ForGame(0xDA, 0xDA, 0xB9); }
            set { Raw[ForGame(0x1A, 0x1A, 0x1B)] = value ? ForGame((byte)0xDA, (byte)0xDA, (byte)0xB9) : (byte)0; }
        }
    }
}
