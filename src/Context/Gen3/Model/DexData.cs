using System;
using PokeCrafter.Lib.Gen_3;
using Caliburn.Micro;

namespace PokeCrafter.Context.Gen3.Model
{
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
                var seenA = BlockData1.PokedexSeenA;
                var seenB = BlockData2.PokedexSeenB;
                var seenC = BlockData4.PokedexSeenC;
                seenA[DexId - 1] = value;
                seenB[DexId - 1] = value;
                seenC[DexId - 1] = value;
                BlockData1.PokedexSeenA = seenA;
                BlockData2.PokedexSeenB = seenB;
                BlockData4.PokedexSeenC = seenC;

                NotifyOfPropertyChange(() => Seen);
            }
        }

        /// <summary>
        /// False if the Pokemon is not owned, true if it is owned.
        /// </summary>
        private Boolean _owned;

        public Boolean Owned
        {
            get { return _owned; }
            set
            {
                _owned = value;

                var owned = BlockData1.PokedexOwned;
                owned[DexId - 1] = value;
                BlockData1.PokedexOwned = owned;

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

        public DexData(TrainerInfoBlockData blockData1, TeamAndItemsBlockData blockData2, NationalPokedexBAndCBlockData blockData3, RivalInfoBlockData blockData4)
        {
            BlockData1 = blockData1;
            BlockData2 = blockData2;
            BlockData3 = blockData3;
            BlockData4 = blockData4;
        }

        private TrainerInfoBlockData BlockData1
        {get; set;}
        private TeamAndItemsBlockData BlockData2
        { get; set; }
        private NationalPokedexBAndCBlockData BlockData3
        { get; set; }
        private RivalInfoBlockData BlockData4
        { get; set; }
    }
}
