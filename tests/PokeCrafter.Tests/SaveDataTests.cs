/*
 * Opens crafted 128 KiB saves with SaveData and checks the trainer, items and team it reads back.
 * Writing without edits must reproduce the file byte for byte, and edits must reach only the newer
 * slot, with every section's checksum written again. The checksum rule is then traced on two
 * hand-built blocks.
 */
using System;
using System.Linq;
using PokeCrafter.Lib.Gen_3;
using Xunit;

namespace PokeCrafter.Tests
{
    public class SaveDataTests
    {
        [Theory]
        [InlineData(GameCode.RUBY_SAPPHIRE)]
        [InlineData(GameCode.EMERALD)]
        [InlineData(GameCode.FIRERED_LEAFGREEN)]
        public void OpensASaveAndWritesItBack(GameCode game)
        {
            var file = TestSave.Create(game);
            var save = new SaveData(file);
            var trainer = save.BlockDataCollection.OfType<TrainerInfoBlockData>().Single();
            var teamAndItems = save.BlockDataCollection.OfType<TeamAndItemsBlockData>().Single();

            Assert.Equal(game, save.BlockDataCollection.GameCode);
            Assert.Equal("ASH", trainer.Name);
            Assert.Equal(12345, trainer.PublicTrainerId);
            Assert.Equal(54321, trainer.SecretTrainerId);
            Assert.Equal(13, teamAndItems.PCItems[0].ItemIndex);
            Assert.Equal(277, teamAndItems.Team[0].Species);
            // With no edits, GetFinalData must return the exact input bytes.
            Assert.Equal(file, save.GetFinalData());

            var seen = save.BlockDataCollection.OfType<RivalInfoBlockData>().Single().PokedexSeenC;
            seen[0] = true;
            // The edited flags are assigned back through the setter, which writes them into the
            // block.
            save.BlockDataCollection.OfType<RivalInfoBlockData>().Single().PokedexSeenC = seen;
            var written = save.GetFinalData();

            // The crafted save set the bit of #25 in byte 3; seen[0] is dex #1, bit 0 of the first
            // byte.
            Assert.Equal(1, written[TestSave.Section(4) + TestSave.Pick(game, 0xC0C, 0xCA4, 0xB98)] & 1);
            // Each of the 14 sections in the newer slot must carry a valid checksum at 0xFF6 after
            // writing.
            for (int i = 0; i < 14; i++)
            {
                var block = written.Skip(TestSave.Section(i)).Take(4096).ToArray();
                Assert.Equal(TestSave.Checksum(block, i), BitConverter.ToUInt16(block, 0xFF6));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReadsAndWritesTheNewerSlot(bool slotBNewer)
        {
            var file = TestSave.Create(GameCode.EMERALD, slotBNewer);
            var save = new SaveData(file);
            var trainer = save.BlockDataCollection.OfType<TrainerInfoBlockData>().Single();

            Assert.Equal("ASH", trainer.Name);
            // 392 set flags make the first owned byte 0xFF in the newer slot, which has save
            // counter 7 against 6.
            trainer.PokedexOwned = new System.Collections.BitArray(392, true);
            var written = save.GetFinalData();

            Assert.Equal(0xFF, written[TestSave.Section(0, slotBNewer) + 0x28]);
            // The older slot's trainer section must come out unchanged.
            Assert.Equal(file.Skip(TestSave.Section(0, !slotBNewer)).Take(4096), written.Skip(TestSave.Section(0, !slotBNewer)).Take(4096));
        }

        [Fact]
        public void ChecksumFoldsTheSumOfItsSectionsWords()
        {
            var trainerInfo = new byte[4096];
            BitConverter.GetBytes(0x00045629u).CopyTo(trainerInfo, 0);
            trainerInfo[3884] = 0xFF;

            var lastPcBuffer = new byte[4096];
            BitConverter.GetBytes(0xFFFFFFFFu).CopyTo(lastPcBuffer, 0);
            BitConverter.GetBytes(0x0001FFFFu).CopyTo(lastPcBuffer, 4);
            BitConverter.GetBytes((ushort)SectionType.PC_BUFFER_I).CopyTo(lastPcBuffer, 0xFF4);
            lastPcBuffer[2000] = 0xFF;

            // Trainer info covers 3884 bytes, so the 0xFF at 3884 is skipped and 0x00045629 folds
            // to 0x5629 + 0x4 = 0x562D; the block's section id at 0xFF4 is left at 0.
            Assert.Equal(0x562D, new BlockData(trainerInfo, null).CalculateChecksum());
            // 0xFFFFFFFF + 0x0001FFFF wraps to 0x0001FFFE, which folds to 0xFFFE + 1 = 0xFFFF; the
            // byte at 2000 is past the 2000 bytes covered for PC_BUFFER_I.
            Assert.Equal(0xFFFF, new BlockData(lastPcBuffer, null).CalculateChecksum());
        }
    }
}
