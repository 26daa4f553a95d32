using System;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Section 2, which holds the National Dex flag and variable.
    /// </summary>
    public class NationalPokedexBAndCBlockData : BlockData
    {
        public NationalPokedexBAndCBlockData(byte[] data, BlockDataCollection parent)
            : base(data, parent)
        {
        }

        /// <summary>
        /// The flag is bit 6 of 0x3A6 (Ruby/Sapphire) or 0x402 (Emerald), bit 0 of 0x068
        /// (FireRed/LeafGreen).
        /// </summary>
        public bool NationalPokedexBUnlocked
        {
            get { return (Raw[FlagOffset] & FlagMask) != 0; }
            set { Raw[FlagOffset] = (byte)(value ? Raw[FlagOffset] | FlagMask : Raw[FlagOffset] & ~FlagMask); }
        }

        /// <summary>
        /// The variable holds 0x0302 (Ruby/Sapphire/Emerald) or 0x6258 (FireRed/LeafGreen) once
        /// unlocked, and 0 when locked.
        /// </summary>
        public bool NationalPokedexCUnlocked
        {
            get { return BitConverter.ToUInt16(Raw, VariableOffset) == VariableValue; }
            set { ByteHelper.ReplaceBytes(Raw, VariableOffset, BitConverter.GetBytes(value ? VariableValue : (ushort)0)); }
        }

        private int FlagOffset
        {
            get { return ForGame(0x3A6, 0x402, 0x068); }
        }

        private int FlagMask
        {
            get { return ForGame(0x40, 0x40, 0x01); }
        }

        private int VariableOffset
        {
            get { return ForGame(0x44C, 0x4A8, 0x11C); }
        }

        private ushort VariableValue
        {
            get { return ForGame<ushort>(0x0302, 0x0302, 0x6258); }
        }
    }
}
