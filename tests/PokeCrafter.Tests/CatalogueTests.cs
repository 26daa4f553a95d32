/*
 * Checks that the catalogue maps read rows back from the PokemonDb file through AppData.Session:
 * an item, a species with its image, an experience row and a learnset. The assembly attribute
 * below runs tests one at a time, because every test class shares the static AppData session and
 * current save.
 */
using System.Linq;
using PokeCrafter.Domain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PokeCrafter.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void TheMapsReadTheCatalogue()
        {
            // Open returns at once when a session already exists, so whichever test runs first
            // builds the session for all of them.
            TestDatabase.Open();

            var potion = AppData.Session.Get<Gen3Item>(13);
            Assert.Equal("Potion", potion.Name);
            Assert.Equal("ITEMS", potion.Pocket);

            var treecko = AppData.Session.QueryOver<Gen3Pokemon>().Where(u => u.Pokemon_Id == 277).SingleOrDefault();
            Assert.Equal("Treecko", treecko.Name);
            Assert.Equal(252, treecko.Dex_Id);
            Assert.NotEmpty(treecko.Image.Data);

            byte level = 5;
            var experience = AppData.Session.QueryOver<ExperienceTable>().Where(u => u.ExperienceType == 2 && u.Level == level).SingleOrDefault();
            Assert.Equal(125, experience.TotalExperience);

            var moves = AppData.Session.QueryOver<LearnableMoves>().Where(u => u.PokemonId == 25).And(u => u.VersionGroupId == 6).List().Select(u => u.MoveId);
            Assert.Contains(84, moves);
        }
    }
}
