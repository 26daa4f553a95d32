/*
 * Builds a DexViewModel over four blocks of a crafted save and checks three things: seen and owned
 * edits reach every stored copy of the flags, the National Dex switch writes and clears its three
 * markers per game, and the list outlives a deactivation. Results are read back from the file
 * written by SaveEditorViewModel.Save, at section offsets in the newer slot.
 */
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using PokeCrafter.Context.Gen3;
using PokeCrafter.Lib.Gen_3;
using Xunit;

namespace PokeCrafter.Tests
{
    public class DexTests
    {
        /// <summary>
        /// TestSave.Open must run before the Block calls, since Block reads
        /// AppData.CurrentSaveData; the editor comes back through out so that tests can save
        /// through it.
        /// </summary>
        private static DexViewModel OpenDex(GameCode game, out SaveEditorViewModel editor)
        {
            editor = TestSave.Open(game);
            return new DexViewModel(TestSave.Block<TrainerInfoBlockData>(), TestSave.Block<TeamAndItemsBlockData>(),
                                    TestSave.Block<NationalPokedexBAndCBlockData>(), TestSave.Block<RivalInfoBlockData>());
        }

        /// <summary>
        /// Counts set bits in 49 bytes, which is 392 flags and enough for 386 species, starting at
        /// the given offset of a section in the newer slot.
        /// </summary>
        private static int CountFlags(byte[] file, int section, int offset)
        {
            return Enumerable.Range(0, 49).Sum(i => System.Numerics.BitOperations.PopCount(file[TestSave.Section(section) + offset + i]));
        }

        [Fact]
        public void SetsSeenAndOwnedInEveryCopy()
        {
            var dex = OpenDex(GameCode.EMERALD, out var editor);

            Assert.Equal(Enumerable.Range(1, 386), dex.Pokemon.Select(u => u.DexId));
            // The crafted save marks only #25 as seen and owned; index 251 is dex number 252,
            // Treecko.
            Assert.Equal(new[] { 25 }, dex.Pokemon.Where(u => u.Seen && u.Owned).Select(u => u.DexId));
            Assert.Equal("Treecko", dex.Pokemon[251].Name);

            // After OwnedNone clears every owned flag, setting the first entry leaves exactly one
            // owned bit, bit 0 of byte 0x28, so that byte reads 1.
            dex.SeenAll();
            dex.OwnedAll();
            dex.OwnedNone();
            dex.Pokemon[0].Owned = true;
            var file = TestSave.SaveAndRead(editor);

            Assert.Equal(1, CountFlags(file, 0, 0x28));
            Assert.Equal(1, file[TestSave.Section(0) + 0x28]);
            // Seen flags are kept in three places: section 0 at 0x5C, section 1 at 0x988
            // (Emerald's offset) and section 4 at 0xCA4.
            Assert.Equal(386, CountFlags(file, 0, 0x5C));
            Assert.Equal(386, CountFlags(file, 1, 0x988));
            Assert.Equal(386, CountFlags(file, 4, 0xCA4));

            dex.SeenNone();
            file = TestSave.SaveAndRead(editor);

            Assert.Equal(0, CountFlags(file, 0, 0x5C) + CountFlags(file, 1, 0x988) + CountFlags(file, 4, 0xCA4));
        }

        /// <summary>
        /// Each row gives the game's unlock mark in section 0, a flag byte with its bit and a
        /// 16-bit variable with its value, both in section 2.
        /// </summary>
        [Theory]
        [InlineData(GameCode.RUBY_SAPPHIRE, 0x1A, 0xDA, 0x3A6, 0x40, 0x44C, 0x0302)]
        [InlineData(GameCode.EMERALD, 0x1A, 0xDA, 0x402, 0x40, 0x4A8, 0x0302)]
        [InlineData(GameCode.FIRERED_LEAFGREEN, 0x1B, 0xB9, 0x068, 0x01, 0x11C, 0x6258)]
        public void NationalDexUnlocksAndLocksInItsGamesThreePlaces(GameCode game, int mark, int markValue, int flag, int flagBit, int variable, int variableValue)
        {
            var dex = OpenDex(game, out var editor);

            dex.NationalDex = true;
            var file = TestSave.SaveAndRead(editor);

            Assert.True(dex.NationalDex);
            Assert.Equal(markValue, file[TestSave.Section(0) + mark]);
            Assert.Equal(flagBit, file[TestSave.Section(2) + flag]);
            Assert.Equal(variableValue, System.BitConverter.ToUInt16(file, TestSave.Section(2) + variable));

            dex.NationalDex = false;
            file = TestSave.SaveAndRead(editor);

            Assert.False(dex.NationalDex);
            // All four bytes are non-negative, so a zero sum means locking has cleared each one of
            // them.
            Assert.Equal(0, file[TestSave.Section(0) + mark] + file[TestSave.Section(2) + flag] + file[TestSave.Section(2) + variable] + file[TestSave.Section(2) + variable + 1]);
        }

        /// <summary>
        /// Deactivating without closing must keep the list, so OwnedAll after reactivation still
        /// acts on all 386 entries.
        /// </summary>
        [Fact]
        public async Task KeepsItsListUntilClosed()
        {
            var dex = OpenDex(GameCode.EMERALD, out _);

            IScreen screen = dex;
            await screen.ActivateAsync();
            Assert.Equal(386, dex.Pokemon.Count);
            await screen.DeactivateAsync(false);
            await screen.ActivateAsync();
            dex.OwnedAll();

            Assert.Equal(386, dex.Pokemon.Count(u => u.Owned));
        }
    }
}
