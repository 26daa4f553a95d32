/*
 * Shows the save currently held in AppData. Its team comes from the team-and-items block, and each
 * edit action opens a dialog that is given the block objects themselves. Nothing reaches disk
 * until Save writes the whole file back through SaveData.GetFinalData. The four catalogue lists
 * are static: the first instance fills them from the database session, and every later instance
 * reuses them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using PokeCrafter.Domain;
using PokeCrafter.Helpers;
using PokeCrafter.Lib.Gen_3;

namespace PokeCrafter.Context.Gen3
{
    /// <summary>
    /// The save in AppData: its team, the screens that edit a team member, the items and the
    /// Pokédex, and writing the file back. The catalogue caches are read once and shared by every
    /// screen.
    /// </summary>
    public class SaveEditorViewModel : Screen
    {
        private PokemonData _selectedTeamMember;

        public SaveEditorViewModel()
        {
            // Each cache is queried only while it is null, so a save opened later in another
            // editor reuses the lists already read.
            if (ItemsListCache == null)
                ItemsListCache = AppData.Session.QueryOver<Gen3Item>().List();
            if (PokemonListCache == null)
                PokemonListCache = AppData.Session.QueryOver<Gen3Pokemon>().List();
            if (MovesListCache == null)
                MovesListCache = AppData.Session.QueryOver<Gen3Moves>().List();
            if (MetLocationListCache == null)
                MetLocationListCache = AppData.Session.QueryOver<MetLocation>().List();

            // ShellViewModel.OpenSave stores this path before it constructs the view model, so the
            // title is always the opened file.
            DisplayName = AppData.CurrentSaveDataFileName;
        }

        public static IList<Gen3Item> ItemsListCache { get; set; }
        public static IList<Gen3Pokemon> PokemonListCache { get; set; }
        public static IList<Gen3Moves> MovesListCache { get; set; }
        public static IList<MetLocation> MetLocationListCache { get; set; }

        public BindableCollection<PokemonData> Team
        {
            // Fetched through the block on every read, so the view binds to whatever collection
            // the team block holds.
            get { return Block<TeamAndItemsBlockData>().Team; }
        }

        public PokemonData SelectedTeamMember
        {
            get { return _selectedTeamMember; }
            set
            {
                _selectedTeamMember = value;
                NotifyOfPropertyChange(() => SelectedTeamMember);
            }
        }

        public void EditPokemon()
        {
            // With no team member selected, the action does nothing.
            if (SelectedTeamMember != null)
                Utility.WindowManager.ShowDialogAsync(new PokemonViewModel(SelectedTeamMember));
        }

        public void EditItems()
        {
            Utility.WindowManager.ShowDialogAsync(new ItemsViewModel(Block<TeamAndItemsBlockData>()));
        }

        public void EditDex()
        {
            Utility.WindowManager.ShowDialogAsync(new DexViewModel(Block<TrainerInfoBlockData>(),
                                                                   Block<TeamAndItemsBlockData>(),
                                                                   Block<NationalPokedexBAndCBlockData>(),
                                                                   Block<RivalInfoBlockData>()));
        }

        public void Save()
        {
            // Overwrites the file the save was read from, with every block's checksum recomputed.
            File.WriteAllBytes(AppData.CurrentSaveDataFileName, ((SaveData)AppData.CurrentSaveData).GetFinalData());
        }

        private static T Block<T>() where T : BlockData
        {
            // First throws when the slot has no block of type T. SaveData creates each of these
            // types for one section ID.
            return ((SaveData)AppData.CurrentSaveData).BlockDataCollection.OfType<T>().First();
        }
    }
}
