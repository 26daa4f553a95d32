/*
 * Drives ItemsViewModel over the crafted team-and-items block and checks the saved bytes. Bag
 * quantities have to come back XORed with the low 16 bits of each game's security key, while PC
 * quantities are stored plain. Further tests check that the key-item lists offer only the current
 * game's exclusive items, and that the lists survive a plain deactivation but are dropped on
 * close.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using PokeCrafter.Context.Gen3;
using PokeCrafter.Lib.Gen_3;
using Xunit;

namespace PokeCrafter.Tests
{
    public class ItemsTests
    {
        /// <summary>
        /// Ruby/Sapphire use key 0, so their stored quantities equal the real ones.
        /// </summary>
        [Theory]
        [InlineData(GameCode.RUBY_SAPPHIRE, 0u)]
        [InlineData(GameCode.EMERALD, TestSave.EmeraldKey)]
        [InlineData(GameCode.FIRERED_LEAFGREEN, TestSave.FireRedKey)]
        public void SetsAndRemovesItemsWithTheGamesKey(GameCode game, uint key)
        {
            var editor = TestSave.Open(game);
            var items = new ItemsViewModel(TestSave.Block<TeamAndItemsBlockData>());

            // The crafted save stores 5 and 10 XORed with the key, so these values show that the
            // key was removed on reading.
            Assert.Equal(5, items.Data.ItemPocket[0].Quantity);
            Assert.Equal(10, items.Data.BallItemPocket[0].Quantity);

            // Sets bag slot 1 to a Super Potion, removes the Potion in slot 0, then sets PC slot 1
            // to Rare Candy with quantity 7.
            items.SelectedConsumableItem = items.Data.ItemPocket[1];
            items.SelectedConsumableItemFromList = items.ConsumableItemsList.Single(u => u.Name == "Super Potion");
            items.SetConsumableItem();
            items.SelectedConsumableItem = items.Data.ItemPocket[0];
            items.RemoveConsumableItem();
            items.SelectedPCItem = items.Data.PCItems[1];
            items.SelectedPCItemFromList = items.PCItemsList.Single(u => u.Name == "Rare Candy");
            items.PCItemQuantity = 7;
            items.SetPCItem();
            var file = TestSave.SaveAndRead(editor);

            int pocket = TestSave.Section(1) + TestSave.Pick(game, 0x560, 0x560, 0x310);
            int pc = TestSave.Section(1) + TestSave.Pick(game, 0x498, 0x498, 0x298);
            // Removing slot 0 moves the Super Potion (22) up into the first slot with quantity 1,
            // and the slot after it is left empty.
            Assert.Equal(22, BitConverter.ToUInt16(file, pocket));
            Assert.Equal(1, BitConverter.ToUInt16(file, pocket + 2) ^ (ushort)key);
            Assert.Equal(0, BitConverter.ToUInt16(file, pocket + 4));
            // PC slots are read as plain words: the Potion (13) with its 3 is unchanged, then item
            // 68 with quantity 7, with no key applied.
            Assert.Equal(new ushort[] { 13, 3, 68, 7 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToUInt16(file, pc + i * 2)));
        }

        [Theory]
        [InlineData(GameCode.RUBY_SAPPHIRE, "")]
        [InlineData(GameCode.EMERALD, "E")]
        [InlineData(GameCode.FIRERED_LEAFGREEN, "FL")]
        public void OffersOnlyTheGamesExclusiveKeyItems(GameCode game, string exclusive)
        {
            TestSave.Open(game);
            var items = new ItemsViewModel(TestSave.Block<TeamAndItemsBlockData>());

            // The empty expected tag for Ruby/Sapphire is filtered out, so that row expects no
            // exclusive tags at all.
            Assert.Equal(new[] { exclusive }.Where(u => u != ""), items.KeyItemsList.Select(u => u.Exclusive ?? "").Where(u => u != "").Distinct());
            Assert.Equal(new[] { exclusive }.Where(u => u != ""), items.PCItemsList.Select(u => u.Exclusive ?? "").Where(u => u != "").Distinct());
        }

        [Fact]
        public async Task KeepsItsListsUntilClosed()
        {
            TestSave.Open(GameCode.EMERALD);
            var items = new ItemsViewModel(TestSave.Block<TeamAndItemsBlockData>());

            IScreen screen = items;
            await screen.ActivateAsync();
            await screen.DeactivateAsync(false);
            await screen.ActivateAsync();
            items.SelectedConsumableItem = items.Data.ItemPocket[0];

            // After a plain deactivate and a reactivate, choosing the Potion slot still picks
            // catalogue entry 13 from the list.
            Assert.Equal(13, items.SelectedConsumableItemFromList.Item_Id);

            await screen.DeactivateAsync(true);

            // Closing, unlike a plain deactivate, drops the catalogue lists.
            Assert.Null(items.ConsumableItemsList);
        }
    }
}
