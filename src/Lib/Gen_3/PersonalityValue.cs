using System;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// A record's personality value and what it decides: nature, shininess, ability slot and
    /// gender byte.
    /// </summary>
    public class PersonalityValue
    {
        private static readonly Random Random = new Random();

        private readonly PokemonData _record;

        public PersonalityValue(PokemonData record)
        {
            _record = record;
        }

        public uint Value
        {
            get { return BitConverter.ToUInt32(_record.Raw, 0); }
            set { ByteHelper.ReplaceBytes(_record.Raw, 0, BitConverter.GetBytes(value)); }
        }

        public Nature Nature
        {
            get { return (Nature)(Value % 25); }
        }

        public bool IsShiny
        {
            get { return IsShinyFor(Value); }
        }

        /// <summary>
        /// An odd value gives the second ability.
        /// </summary>
        public bool AbilitySwitch
        {
            get { return (Value & 1) == 1; }
        }

        /// <summary>
        /// Female when below the species' gender ratio, otherwise male.
        /// </summary>
        public byte GenderByte
        {
            get { return (byte)Value; }
        }

        /// <summary>
        /// Finds and stores a value with this nature, shininess, ability slot and gender; genderless
        /// and single-gender ratios (0xFF, 0x00, 0xFE) take any gender byte. The search starts at a
        /// random point and is bounded, so it always ends; if nothing fits, the value is kept.
        /// </summary>
        public void Generate(Nature nature, bool shiny, bool secondAbility, Gender gender, byte genderRatio)
        {
            bool anyGender = genderRatio == 0xFF || genderRatio == 0x00 || genderRatio == 0xFE;
            uint trainer = (uint)(_record.OTID ^ _record.SecretID);
            uint lowStart = (uint)Random.Next(0x10000);
            uint highStart = (uint)Random.Next(0x10000);

            for (uint i = 0; i < 0x10000; i++)
            {
                uint low = (lowStart + i) & 0xFFFF;
                if (((low & 1) == 1) != secondAbility)
                    continue;
                if (!anyGender && (gender == Gender.FEMALE) != ((low & 0xFF) < genderRatio))
                    continue;

                // A shiny value's upper half differs from low ^ trainer IDs in its three lowest bits
                // only. Since 65536 % 25 is coprime to 25, any 25 upper halves in a row hold every
                // nature, and at most 8 of them are shiny.
                for (uint j = 0; j < (shiny ? 8u : 33u); j++)
                {
                    uint high = shiny ? ((low ^ trainer) & 0xFFF8) | j : (highStart + j) & 0xFFFF;
                    uint value = (high << 16) | low;
                    if (value % 25 == (uint)nature && IsShinyFor(value) == shiny)
                    {
                        Value = value;
                        return;
                    }
                }
            }
        }

        private bool IsShinyFor(uint value)
        {
            return (_record.OTID ^ _record.SecretID ^ (value >> 16) ^ (value & 0xFFFF)) < 8;
        }
    }
}
