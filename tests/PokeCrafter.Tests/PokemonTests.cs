/*
 * Checks PokemonData on 100-byte records: editing a team member and saving it, generating a
 * personality value with asked traits, the stat rule for Shedinja, the bundled default record,
 * export and reimport, and the name encoding. Records are built with TestSave.Record and decrypted
 * or encrypted with TestSave.Crypt, which puts the substructures into G, A, E, M order.
 */
using System;
using System.IO;
using System.Linq;
using PokeCrafter.Lib.Gen_3;
using Xunit;

namespace PokeCrafter.Tests
{
    public class PokemonTests
    {
        /// <summary>
        /// Reads count little-endian 16-bit words from offset onward.
        /// </summary>
        private static ushort[] Words(byte[] record, int offset, int count)
        {
            return Enumerable.Range(0, count).Select(i => BitConverter.ToUInt16(record, offset + i * 2)).ToArray();
        }

        [Fact]
        public void AnEditedTeamMemberIsSavedEncryptedWithItsStats()
        {
            var editor = TestSave.Open(GameCode.EMERALD);
            var original = editor.Team[0];

            // Team[0] is TestSave.Record's Treecko, so these values are the ones written there.
            Assert.Equal("TREECKO", original.NickName);
            Assert.Equal(277, original.Species);
            Assert.Equal(new[] { 1, 43, 35, 30 }, new int[] { original.Move1, original.Move2, original.Move1PP, original.Move2PP });
            Assert.Equal(new[] { 31, 1, 30, 4, 252 }, new int[] { original.HPIV, original.AttackIV, original.SpecialDefenseIV, original.HPEV, original.SpeedEV });

            // As PokemonViewModel edits a copy and then saves it into the slot.
            var data = new PokemonData((byte[])original.GetFinalDecryptedData().Clone(), true);
            data.Species = 280;
            data.Level = 50;
            data.Experience = 117360;
            data.AttackIV = 31;
            data.AttackEV = 252;
            data.ItemHeld = 13;
            data.PersonalityValueData.Generate(Nature.ADAMANT, true, false, Gender.FEMALE, 31);
            data.RecalculateStats();
            original.CopyData(data);
            var file = TestSave.SaveAndRead(editor);
            // 0x238 is Emerald's team offset in section 1; Crypt with false decrypts the saved
            // record into G, A, E, M order.
            var record = TestSave.Crypt(file.Skip(TestSave.Section(1) + 0x238).Take(100).ToArray(), false);
            uint pv = BitConverter.ToUInt32(record, 0);

            // The word at 0x1C must equal the sum of the 24 words in the 48-byte data area, cut to
            // 16 bits.
            Assert.Equal(BitConverter.ToUInt16(record, 0x1C), (ushort)Words(record, 0x20, 24).Sum(u => u));
            Assert.Equal(new ushort[] { 280, 13 }, Words(record, 0x20, 2));
            Assert.Equal(117360u, BitConverter.ToUInt32(record, 0x24));
            Assert.Equal(50, record[0x54]);
            // The nature is pv % 25, the shiny test XORs both trainer IDs with both halves of pv
            // and needs a result below 8, and a low byte below the ratio of 31 means female.
            Assert.Equal((uint)Nature.ADAMANT, pv % 25);
            Assert.True((12345 ^ 54321 ^ (pv >> 16) ^ (pv & 0xFFFF)) < 8);
            Assert.True((pv & 0xFF) < 31);
            // The seven stat words start at 0x56, current HP then max HP, and the two match after
            // RecalculateStats.
            Assert.Equal(new ushort[] { 121, 121, 123, 45, 81, 67, 70 }, Words(record, 0x56, 7));
        }

        [Theory]
        [InlineData(Nature.QUIRKY, true, true, Gender.FEMALE, 31)]
        [InlineData(Nature.HARDY, false, false, Gender.MALE, 127)]
        [InlineData(Nature.MODEST, true, false, Gender.MALE, 254)]
        public void GenerateMeetsEveryAskedTrait(Nature nature, bool shiny, bool secondAbility, Gender gender, byte genderRatio)
        {
            var data = new PokemonData(TestSave.Crypt(TestSave.Record(), false), true);

            data.PersonalityValueData.Generate(nature, shiny, secondAbility, gender, genderRatio);

            Assert.Equal(nature, data.PersonalityValueData.Nature);
            Assert.Equal(shiny, data.PersonalityValueData.IsShiny);
            Assert.Equal(secondAbility, data.PersonalityValueData.AbilitySwitch);
            // Gender is checked only for ratios other than 254; female means a gender byte below
            // the ratio.
            if (genderRatio != 254)
                Assert.Equal(gender == Gender.FEMALE, data.PersonalityValueData.GenderByte < genderRatio);
        }

        [Fact]
        public void ShedinjasMaxHPIsAlwaysOne()
        {
            TestDatabase.Open();
            var data = new PokemonData(TestSave.Crypt(TestSave.Record(), false), true);
            data.Species = 303;
            data.Level = 50;

            data.RecalculateStats();

            // Both HP words, current and max, are 1 at level 50 for species 303.
            Assert.Equal(new ushort[] { 1, 1 }, Words(data.Raw, 0x56, 2));
        }

        [Fact]
        public void TheDefaultRecordIsALevelFivePikachuFromFireRed()
        {
            var record = TestSave.DefaultRecord();
            var data = new PokemonData((byte[])record.Clone(), true);

            Assert.Equal("PIKACHU", data.NickName);
            Assert.Equal(25, data.Species);
            Assert.Equal(5, data.Level);
            Assert.Equal(125u, data.Experience);
            Assert.Equal(new[] { 84, 45, 30, 40 }, new int[] { data.Move1, data.Move2, data.Move1PP, data.Move2PP });
            Assert.Equal((ushort)Language.English, BitConverter.ToUInt16(record, 0x12));
            // The origin game is bits 7 to 10 of the little-endian word at 0x46, and the ball is
            // bits 3 to 6 of byte 0x47.
            Assert.Equal(new[] { (int)GameOrigin.FireRed, (int)PokeballCaught.POKEBALL }, new[] { (record[0x46] | record[0x47] << 8) >> 7 & 0xF, record[0x47] >> 3 & 0xF });
            // Reading and writing back the unchanged record must give the bundled bytes exactly.
            Assert.Equal(record, data.GetFinalDecryptedData());
        }

        [Fact]
        public void AnExportedRecordImportsBack()
        {
            var data = new PokemonData(TestSave.Crypt(TestSave.Record(), false), true);
            var path = Path.GetTempFileName();

            data.SavePKMData(path);

            // Saving to a file and loading it again must give the same decrypted bytes.
            Assert.Equal(data.GetFinalDecryptedData(), new PokemonData(File.ReadAllBytes(path), true).GetFinalDecryptedData());
        }

        [Fact]
        public void NamesUseTheGamesEncoding()
        {
            // With A at 0xB0 + 11 = 0xBB and a at 0xD5, s is 0xE7 and h is 0xDC; '-' is 0xA1 + 13
            // = 0xAE, '9' is 0xAA and '!' is 0xAB, then 0xFF fills the last byte.
            Assert.Equal(new byte[] { 0xBB, 0xE7, 0xDC, 0xAE, 0xAA, 0xAB, 0xFF }, TextEncoding.GetBytes("Ash-9!", 7));
            Assert.Equal("Ash-9!", TextEncoding.GetString(new byte[] { 0xBB, 0xE7, 0xDC, 0xAE, 0xAA, 0xAB, 0xFF }));
            // Eleven letters into a 10-byte field are cut to ten with no terminator, and GetString
            // stops at the end of the field.
            Assert.Equal("ABCDEFGHIJ", TextEncoding.GetString(TextEncoding.GetBytes("ABCDEFGHIJK", 10)));
        }
    }
}
