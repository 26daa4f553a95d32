/*
 * Screen that lists Pokédex entries from the cached species data and the save's blocks, and marks
 * them owned or seen in bulk. Pokemon builds one DexData per species with a nonzero Dex_Id. Each
 * entry takes Owned from TrainerInfo.PokedexOwned and Seen from RivalInfo.PokedexSeenC, and it
 * also receives all four blocks. NationalDex sets three unlock flags across two blocks together.
 * Closing drops the list and the blocks.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PokeCrafter.Context.Gen3.Model;
using PokeCrafter.Lib.Gen_3;

namespace PokeCrafter.Context.Gen3
{
    public class DexViewModel : Screen
    {
        /// <summary>
        /// Null until Pokemon is first read, and null again after close.
        /// </summary>
        private BindableCollection<DexData> _pokemon;

        public DexViewModel(TrainerInfoBlockData trainerInfo,
                            TeamAndItemsBlockData teamAndItems,
                            NationalPokedexBAndCBlockData nationalPokedex,
                            RivalInfoBlockData rivalInfo)
        {
            TrainerInfo = trainerInfo;
            TeamAndItems = teamAndItems;
            NationalPokedex = nationalPokedex;
            RivalInfo = rivalInfo;
        }

        private TrainerInfoBlockData TrainerInfo { get; set; }
        private TeamAndItemsBlockData TeamAndItems { get; set; }
        private NationalPokedexBAndCBlockData NationalPokedex { get; set; }
        private RivalInfoBlockData RivalInfo { get; set; }

        public BindableCollection<DexData> Pokemon
        {
            get
            {
                // Built on first read and kept until close.
                if(_pokemon == null)
                {
                    // Filtering out Dex_Id 0 keeps the Dex_Id - 1 index below from becoming -1;
                    // species with Pokemon_Id 412 or higher are left out, and sorting by Dex_Id
                    // puts the rows in dex order.
                    var pokemon = SaveEditorViewModel.PokemonListCache.Where(u => u.Dex_Id != 0 && u.Pokemon_Id < 412).OrderBy(u => u.Dex_Id).ToList();

                    var collection = new BindableCollection<DexData>();
                    var ownedArr = TrainerInfo.PokedexOwned;
                    var seenArr = RivalInfo.PokedexSeenC;

                    // Notifications are off while adding, so the view gets one Refresh at the end
                    // instead of one change event per entry.
                    collection.IsNotifying = false;
                    foreach (var p in pokemon)
                    {
                        // For example, a Dex_Id of 25 reads Owned from ownedArr[24] and Seen from
                        // seenArr[24].
                        collection.Add(new DexData(TrainerInfo, TeamAndItems, NationalPokedex, RivalInfo)
                                           {
                                               DexId = p.Dex_Id,
                                               Name = p.Name,
                                               Icon = p.Icon.Data,
                                               Owned = ownedArr[p.Dex_Id - 1],
                                               Seen = seenArr[p.Dex_Id - 1]
                                           });
                    }
                    collection.IsNotifying = true;
                    collection.Refresh();

                    _pokemon = collection;
                }
                return _pokemon;
            }
        }

        public bool NationalDex
        {
            // Reads only the A flag on TrainerInfo; the setter writes the same value to A, B and
            // C.
            get { return TrainerInfo.NationalPokedexAUnlocked; }
            set
            {
                TrainerInfo.NationalPokedexAUnlocked = value;
                NationalPokedex.NationalPokedexBUnlocked = value;
                NationalPokedex.NationalPokedexCUnlocked = value;
                NotifyOfPropertyChange(() => NationalDex);
            }
        }

        /// <summary>
        /// The bulk actions read Pokemon, so they build the list if it is not yet built; each one
        /// only sets the property on every DexData.
        /// </summary>
        public void OwnedAll()
        {
            foreach(DexData d in Pokemon)
            {
                d.Owned = true;
            }
        }

        public void OwnedNone()
        {
            foreach(DexData d in Pokemon)
            {
                d.Owned = false;
            }
        }

        public void SeenAll()
        {
            foreach(DexData d in Pokemon)
            {
                d.Seen = true;
            }
        }

        public void SeenNone()
        {
            foreach(DexData d in Pokemon)
            {
                d.Seen = false;
            }
        }

        /// <summary>
        /// On close the blocks are set to null, so Pokemon must not be read again on this instance.
        /// A deactivation that does not close keeps them.
        /// </summary>
        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            if (close)
            {
                Pokemon.Clear();
                _pokemon = null;
                TrainerInfo = null;
                TeamAndItems = null;
                NationalPokedex = null;
                RivalInfo = null;
            }
            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}
