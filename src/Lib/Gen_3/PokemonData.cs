/*
 * Keeps one creature record as a 100-byte array, decrypted and unshuffled, and reads and writes
 * its fields at fixed offsets in that array. When asked, the constructor undoes a save's shuffle
 * and XOR encryption. GetFinalEncryptedData redoes both on a copy, while GetFinalDecryptedData and
 * SavePKMData use the held array with its checksum refreshed. The attached PersonalityValue reads
 * bytes 0 to 3 of the same array, so a new value changes the key and the substructure order used
 * on the next export.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using Caliburn.Micro;
using PokeCrafter.Domain;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// One creature record in the party layout (100 bytes), held decrypted with its four
    /// substructures in G, A, E, M order. A save holds it shuffled by the personality value and
    /// encrypted; a .pkm file holds it as it is held here.
    /// </summary>
    public class PokemonData : PropertyChangedBase
    {
        /// <summary>
        /// The four 12-byte substructures fill 0x20 to 0x4F, held in G, A, E, M order. A letter's
        /// index in Unshuffled times 12 is its offset from Growth; for example, E has index 2,
        /// giving 0x20 + 24 = 0x38.
        /// </summary>
        private const int Growth = 0x20;
        private const int Attacks = 0x2C;
        private const int EVsAndCondition = 0x38;
        private const int Misc = 0x44;
        private const string Unshuffled = "GAEM";

        public PokemonData(byte[] data, bool decrypted)
        {
            // A box record (80 bytes) gets empty party bytes.
            Raw = new byte[100];
            // Shorter input leaves the remaining bytes zero, and longer input is cut at 100. Only
            // 0x20 to 0x4F are decrypted below, so the personality value and IDs are usable at
            // once.
            Array.Copy(data, Raw, Math.Min(data.Length, Raw.Length));
            // Created before decryption because Crypt and the order lookup both read the
            // personality value through it.
            PersonalityValueData = new PersonalityValue(this);

            if (!decrypted)
            {
                var block = Crypt(ByteHelper.SubByteArray(Growth, Raw, 48));
                // Letter i of this enum name says which substructure the save stores at position
                // i.
                string order = ((SubDataOrder)(PersonalityValueData.Value % 24)).ToString();
                for (int i = 0; i < 4; i++)
                {
                    // Moves stored position i to its held slot. For a name such as "EGAM", the
                    // first 12 bytes go to 0x20 + 2 * 12 = 0x38.
                    Array.Copy(block, i * 12, Raw, Growth + Unshuffled.IndexOf(order[i]) * 12, 12);
                }
            }
        }

        public byte[] Raw { get; private set; }

        public PersonalityValue PersonalityValueData { get; private set; }

        public ushort OTID
        {
            get { return GetUInt16(0x04); }
            set { SetUInt16(0x04, value); }
        }

        public ushort SecretID
        {
            get { return GetUInt16(0x06); }
            set { SetUInt16(0x06, value); }
        }

        public string NickName
        {
            get { return TextEncoding.GetString(ByteHelper.SubByteArray(0x08, Raw, 10)); }
            set
            {
                ByteHelper.ReplaceBytes(Raw, 0x08, TextEncoding.GetBytes(value, 10));
                NotifyOfPropertyChange(() => NickName);
            }
        }

        public string OTName
        {
            get { return TextEncoding.GetString(ByteHelper.SubByteArray(0x14, Raw, 7)); }
            set
            {
                ByteHelper.ReplaceBytes(Raw, 0x14, TextEncoding.GetBytes(value, 7));
                NotifyOfPropertyChange(() => OTName);
            }
        }

        public bool BitMarkCircle
        {
            get { return GetMark(0); }
            set { SetMark(0, value, () => BitMarkCircle); }
        }

        public bool BitMarkSquare
        {
            get { return GetMark(1); }
            set { SetMark(1, value, () => BitMarkSquare); }
        }

        public bool BitMarkTriangle
        {
            get { return GetMark(2); }
            set { SetMark(2, value, () => BitMarkTriangle); }
        }

        public bool BitMarkHeart
        {
            get { return GetMark(3); }
            set { SetMark(3, value, () => BitMarkHeart); }
        }

        public ushort Species
        {
            get { return GetUInt16(Growth); }
            set { SetUInt16(Growth, value); }
        }

        public ushort ItemHeld
        {
            get { return GetUInt16(Growth + 2); }
            set { SetUInt16(Growth + 2, value); }
        }

        public uint Experience
        {
            get { return BitConverter.ToUInt32(Raw, Growth + 4); }
            set { ByteHelper.ReplaceBytes(Raw, Growth + 4, BitConverter.GetBytes(value)); }
        }

        public byte Move1PPBonus
        {
            get { return GetPPBonus(0); }
            set { SetPPBonus(0, value); }
        }

        public byte Move2PPBonus
        {
            get { return GetPPBonus(1); }
            set { SetPPBonus(1, value); }
        }

        public byte Move3PPBonus
        {
            get { return GetPPBonus(2); }
            set { SetPPBonus(2, value); }
        }

        public byte Move4PPBonus
        {
            get { return GetPPBonus(3); }
            set { SetPPBonus(3, value); }
        }

        public ushort Move1
        {
            get { return GetUInt16(Attacks); }
            set { SetUInt16(Attacks, value); }
        }

        public ushort Move2
        {
            get { return GetUInt16(Attacks + 2); }
            set { SetUInt16(Attacks + 2, value); }
        }

        public ushort Move3
        {
            get { return GetUInt16(Attacks + 4); }
            set { SetUInt16(Attacks + 4, value); }
        }

        public ushort Move4
        {
            get { return GetUInt16(Attacks + 6); }
            set { SetUInt16(Attacks + 6, value); }
        }

        public byte Move1PP
        {
            get { return Raw[Attacks + 8]; }
            set { Raw[Attacks + 8] = value; }
        }

        public byte Move2PP
        {
            get { return Raw[Attacks + 9]; }
            set { Raw[Attacks + 9] = value; }
        }

        public byte Move3PP
        {
            get { return Raw[Attacks + 10]; }
            set { Raw[Attacks + 10] = value; }
        }

        public byte Move4PP
        {
            get { return Raw[Attacks + 11]; }
            set { Raw[Attacks + 11] = value; }
        }

        public byte HPEV
        {
            // The six EVs come in the order HP, Attack, Defense, Speed, Sp. Attack, Sp. Defense;
            // the other six bytes of this substructure are not exposed.
            get { return Raw[EVsAndCondition]; }
            set { Raw[EVsAndCondition] = value; }
        }

        public byte AttackEV
        {
            get { return Raw[EVsAndCondition + 1]; }
            set { Raw[EVsAndCondition + 1] = value; }
        }

        public byte DefenseEV
        {
            get { return Raw[EVsAndCondition + 2]; }
            set { Raw[EVsAndCondition + 2] = value; }
        }

        public byte SpeedEV
        {
            get { return Raw[EVsAndCondition + 3]; }
            set { Raw[EVsAndCondition + 3] = value; }
        }

        public byte SpecialAttackEV
        {
            get { return Raw[EVsAndCondition + 4]; }
            set { Raw[EVsAndCondition + 4] = value; }
        }

        public byte SpecialDefenseEV
        {
            get { return Raw[EVsAndCondition + 5]; }
            set { Raw[EVsAndCondition + 5] = value; }
        }

        public byte MetLocation
        {
            get { return Raw[Misc + 1]; }
            set { Raw[Misc + 1] = value; }
        }

        public byte HPIV
        {
            // Each IV is a 5-bit field of IVWord: HP starts at bit 0, and the rest follow five
            // bits apart up to Sp. Defense at bit 25.
            get { return GetIV(0); }
            set { SetIV(0, value); }
        }

        public byte AttackIV
        {
            get { return GetIV(5); }
            set { SetIV(5, value); }
        }

        public byte DefenseIV
        {
            get { return GetIV(10); }
            set { SetIV(10, value); }
        }

        public byte SpeedIV
        {
            get { return GetIV(15); }
            set { SetIV(15, value); }
        }

        public byte SpecialAttackIV
        {
            get { return GetIV(20); }
            set { SetIV(20, value); }
        }

        public byte SpecialDefenseIV
        {
            get { return GetIV(25); }
            set { SetIV(25, value); }
        }

        /// <summary>
        /// The stored ability slot, bit 31 of the IV word: false is the first ability.
        /// </summary>
        public bool AbilitySwitch
        {
            get { return (IVWord >> 31) == 1; }
            set { IVWord = value ? IVWord | 0x80000000 : IVWord & 0x7FFFFFFF; }
        }

        public byte Level
        {
            get { return Raw[0x54]; }
            set { Raw[0x54] = value; }
        }

        private uint IVWord
        {
            // The word at 0x48 holds the IVs in bits 0 to 29 and the ability flag in bit 31. Each
            // setter changes only its own bits, so bit 30 is kept.
            get { return BitConverter.ToUInt32(Raw, Misc + 4); }
            set { ByteHelper.ReplaceBytes(Raw, Misc + 4, BitConverter.GetBytes(value)); }
        }

        /// <summary>
        /// Sets max HP (healing current HP to it) and the five other stats from the species' base
        /// stats in the catalogue, the IVs, EVs, level and nature. A species the catalogue lacks
        /// keeps its stats.
        /// </summary>
        public void RecalculateStats()
        {
            // Get returns null when no catalogue row has this key.
            var species = AppData.Session.Get<Gen3Pokemon>((int)Species);
            if (species == null)
                return;

            // Only Shedinja has base HP 1, and its max HP is always 1.
            var hp = species.HP == 1 ? 1 : StatCore(species.HP, HPIV, HPEV) + Level + 10;
            // Both HP words get the same value, so recalculating also fully heals.
            SetUInt16(0x56, (ushort)hp);
            SetUInt16(0x58, (ushort)hp);

            // Attack, Defense, Speed, Sp. Attack and Sp. Defense: the order in which a nature
            // raises (nature / 5) and lowers (nature % 5) them, and the order they are stored in.
            int[] bases = { species.Attack, species.Defense, species.Speed, species.SpAttack, species.SpDefense };
            int[] ivs = { AttackIV, DefenseIV, SpeedIV, SpecialAttackIV, SpecialDefenseIV };
            int[] evs = { AttackEV, DefenseEV, SpeedEV, SpecialAttackEV, SpecialDefenseEV };
            int nature = (int)PersonalityValueData.Nature;
            for (int i = 0; i < 5; i++)
            {
                // Example: base 49, IV 31, EV 252 at level 50 gives (98 + 31 + 63) * 50 / 100 =
                // 96, plus 5, so 101.
                int stat = StatCore(bases[i], ivs[i], evs[i]) + 5;
                // Natures 0, 6, 12, 18 and 24 have equal quotient and remainder, so they change
                // nothing. Nature 1, for instance, raises index 0 (Attack 101 * 11 / 10 = 111) and
                // lowers index 1 (Defense 101 * 9 / 10 = 90), truncating each time.
                if (nature / 5 != nature % 5 && nature / 5 == i)
                    stat = stat * 11 / 10;
                else if (nature / 5 != nature % 5 && nature % 5 == i)
                    stat = stat * 9 / 10;
                // Two bytes each from 0x5A, following max HP, in the array order above.
                SetUInt16(0x5A + i * 2, (ushort)stat);
            }
        }

        /// <summary>
        /// The record with its checksum recomputed, as a .pkm file holds it. This is the held
        /// array, not a copy.
        /// </summary>
        public byte[] GetFinalDecryptedData()
        {
            ushort checksum = 0;
            // Sums the 24 words of the decrypted substructures. Reordering the four substructures
            // cannot change a sum, so the held layout gives the same checksum as the stored
            // layout. Addition on a ushort wraps past 65535.
            for (int i = Growth; i < Growth + 48; i += 2)
            {
                checksum += BitConverter.ToUInt16(Raw, i);
            }

            SetUInt16(0x1C, checksum);
            return Raw;
        }

        /// <summary>
        /// The record as a save holds it: checksum recomputed, substructures in the order the
        /// personality value gives, then encrypted.
        /// </summary>
        public byte[] GetFinalEncryptedData()
        {
            // Cloned so that Raw stays decrypted and unshuffled after the export.
            var data = (byte[])GetFinalDecryptedData().Clone();
            var block = new byte[48];
            string order = ((SubDataOrder)(PersonalityValueData.Value % 24)).ToString();
            for (int i = 0; i < 4; i++)
            {
                // The inverse of the constructor's copy: stored position i takes the held
                // substructure named by order[i].
                Array.Copy(Raw, Growth + Unshuffled.IndexOf(order[i]) * 12, block, i * 12, 12);
            }

            ByteHelper.ReplaceBytes(data, Growth, Crypt(block));
            return data;
        }

        /// <summary>
        /// Makes this record hold the source's record.
        /// </summary>
        public void CopyData(PokemonData source)
        {
            // GetFinalDecryptedData rewrites the source's checksum at 0x1C before the copy, so the
            // source changes there too.
            Array.Copy(source.GetFinalDecryptedData(), Raw, Raw.Length);
            // Raises a change notice for every property, since most setters here notify nothing
            // and the whole record has changed.
            Refresh();
        }

        public void SavePKMData(string fileName)
        {
            File.WriteAllBytes(fileName, GetFinalDecryptedData());
        }

        /// <summary>
        /// XORs each 32-bit word with the personality value ^ OT ID; the same step encrypts and
        /// decrypts.
        /// </summary>
        private byte[] Crypt(byte[] block)
        {
            // The key is the personality value XORed with the four bytes that hold OTID and
            // SecretID.
            uint key = PersonalityValueData.Value ^ BitConverter.ToUInt32(Raw, 0x04);
            for (int i = 0; i < block.Length; i += 4)
            {
                ByteHelper.ReplaceBytes(block, i, BitConverter.GetBytes(BitConverter.ToUInt32(block, i) ^ key));
            }

            return block;
        }

        private int StatCore(int baseStat, int iv, int ev)
        {
            return (2 * baseStat + iv + ev / 4) * Level / 100;
        }

        private ushort GetUInt16(int offset)
        {
            return BitConverter.ToUInt16(Raw, offset);
        }

        private void SetUInt16(int offset, ushort value)
        {
            ByteHelper.ReplaceBytes(Raw, offset, BitConverter.GetBytes(value));
        }

        private bool GetMark(int bit)
        {
            return (Raw[0x1B] & (1 << bit)) != 0;
        }

        private void SetMark(int bit, bool value, Expression<Func<bool>> property)
        {
            Raw[0x1B] = (byte)(value ? Raw[0x1B] | (1 << bit) : Raw[0x1B] & ~(1 << bit));
            NotifyOfPropertyChange(property);
        }

        /// <summary>
        /// Two bits per move in the growth substructure; move 1 uses the lowest two.
        /// </summary>
        private byte GetPPBonus(int move)
        {
            return (byte)((Raw[Growth + 8] >> (move * 2)) & 3);
        }

        private void SetPPBonus(int move, byte value)
        {
            // Clears the move's two bits, then writes only the low two bits of the value, so 5
            // stores as 1. Move index 2, for example, uses bits 4 and 5.
            Raw[Growth + 8] = (byte)((Raw[Growth + 8] & ~(3 << (move * 2))) | ((value & 3) << (move * 2)));
        }

        private byte GetIV(int shift)
        {
            return (byte)((IVWord >> shift) & 0x1F);
        }

        private void SetIV(int shift, byte value)
        {
            // Values above 31 keep only their low five bits, so 32 stores as 0. Other fields and
            // bit 31 are untouched.
            IVWord = (IVWord & ~(0x1Fu << shift)) | ((uint)(value & 0x1F) << shift);
        }
    }
}
