using System.Linq;
using PokeCrafter.Context.Gen3;
using PokeCrafter.Lib.Gen_3;
using Xunit;

namespace PokeCrafter.Tests
{
    public class SaveEditorTests
    {
        [Fact]
        public void OpensEditsAndSavesTheTeam()
        {
            var editor = TestSave.Open(GameCode.FIRERED_LEAFGREEN);

            Assert.NotEmpty(SaveEditorViewModel.ItemsListCache);
            Assert.NotEmpty(SaveEditorViewModel.PokemonListCache);
            Assert.NotEmpty(SaveEditorViewModel.MovesListCache);
            Assert.NotEmpty(SaveEditorViewModel.MetLocationListCache);
            Assert.Equal(6, editor.Team.Count);
            Assert.Equal("TREECKO", editor.Team[0].NickName);
            Assert.True(string.IsNullOrWhiteSpace(editor.Team[2].NickName));

            // As PokemonViewModel fills an empty slot from the default record and saves it.
            editor.SelectedTeamMember = editor.Team[2];
            editor.SelectedTeamMember.CopyData(new PokemonData(TestSave.DefaultRecord(), true));
            var file = TestSave.SaveAndRead(editor);

            Assert.Equal(3, file[TestSave.Section(1) + 0x034]);
            var team = new SaveData(file).BlockDataCollection.OfType<TeamAndItemsBlockData>().Single().Team;
            Assert.Equal(new[] { "TREECKO", "", "PIKACHU" }, team.Take(3).Select(u => u.NickName.Trim()));
        }
    }
}
