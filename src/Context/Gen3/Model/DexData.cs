using System;
using PokeCrafter.Lib.Gen_3;
using Caliburn.Micro;

namespace PokeCrafter.Context.Gen3.Model
{
    /// <summary>
    /// One Pokédex entry for binding in the view. Seen and Owned also write through to the save
    /// blocks; the other properties only notify.
    /// </summary>
    public class DexData : PropertyChangedBase
    {
        #region Private Data Members

        /// <summary>
        /// Node's national dex numeric ID.
        /// </summary>
        private Int32 _dexId;

        /// <summary>
        /// Gets/SetS a node's national dex numeric ID.
        /// </summary>
        public Int32 DexId
        {
            get { return _dexId; }
            set 
            { 
                _dexId = value;
                NotifyOfPropertyChange(() => DexId); 
            }
        }

        /// <summary>
        /// Node's displayed name. Should be the same for all games.
        /// </summary>
        private String _name;

        /// <summary>
        /// Gets/SetS a node's displayed name. Should be the same for all games.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// False if the node is unseen, true if it has been seen.
        /// </summary>
        private Boolean _seen;

        /// <summary>
        /// Gets/SetS the data member representing a node's seen status.
        /// </summary>
        public Boolean Seen
        {
            get { return _seen; }
            set 
            {
                _seen = value;

                //Grab the seen blocks because all of them need to be changed
                var seenA = TrainerInfo.PokedexSeenA;
                var seenB = TeamAndItems.PokedexSeenB;
                var seenC = RivalInfo.PokedexSeenC;
                // DexId is the 1-based national dex number, so DexId 1 writes index 0 of each seen
                // array.
                seenA[DexId - 1] = value;
                seenB[DexId - 1] = value;
                seenC[DexId - 1] = value;
                // Each array is assigned back so the block's own setter runs, whether or not the
                // getter returned a copy.
                TrainerInfo.PokedexSeenA = seenA;
                TeamAndItems.PokedexSeenB = seenB;
                RivalInfo.PokedexSeenC = seenC;

                NotifyOfPropertyChange(() => Seen);
            }
        }

        /// <summary>
        /// False if the Pokemon is not owned, true if it is owned.
        /// </summary>
        private Boolean _owned;

        /// <summary>
        /// Owned is stored only in the trainer info block, unlike Seen, which is mirrored in three
        /// blocks.
        /// </summary>
        public Boolean Owned
        {
            get { return _owned; }
            set
            {
                _owned = value;

                var owned = TrainerInfo.PokedexOwned;
                owned[DexId - 1] = value;
                TrainerInfo.PokedexOwned = owned;

                NotifyOfPropertyChange(() => Owned);
            }
        }

        /// <summary>
        /// Pokemon state's icon.
        /// </summary>
        private Byte[] _icon;

        /// <summary>
        /// Gets/SetS a Pokemon state's icon.
        /// </summary>
        public Byte[] Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                NotifyOfPropertyChange(() => Icon);
            }
        }

        #endregion

        /// <summary>
        /// The blocks are held so the Seen and Owned setters can update the save data directly.
        /// </summary>
        public DexData(TrainerInfoBlockData trainerInfo, TeamAndItemsBlockData teamAndItems, NationalPokedexBAndCBlockData nationalPokedex, RivalInfoBlockData rivalInfo)
        {
            TrainerInfo = trainerInfo;
            TeamAndItems = teamAndItems;
            NationalPokedex = nationalPokedex;
            RivalInfo = rivalInfo;
        }

        private TrainerInfoBlockData TrainerInfo
        {get; set;}
        private TeamAndItemsBlockData TeamAndItems
        { get; set; }
        private NationalPokedexBAndCBlockData NationalPokedex
        { get; set; }
        private RivalInfoBlockData RivalInfo
        { get; set; }
    }
}
