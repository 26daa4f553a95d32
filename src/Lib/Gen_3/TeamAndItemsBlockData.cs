using System;
using System.Collections;
using System.Linq;
using Caliburn.Micro;

namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Section 1: the team, the bag pockets, the PC items and the second copy of the seen flags.
    /// The team and the pockets are read on first use, once the whole slot is loaded, and written
    /// back in GetFinalData.
    /// </summary>
    public class TeamAndItemsBlockData : BlockData
    {
        /// <summary>
        /// Offset and slot count of the PC items, items, key items, Poké Balls, TMs/HMs and
        /// berries, per game.
        /// </summary>
        private static readonly int[,] RubySapphirePockets = { { 0x498, 50 }, { 0x560, 20 }, { 0x5B0, 20 }, { 0x600, 16 }, { 0x640, 64 }, { 0x740, 46 } };
        private static readonly int[,] EmeraldPockets = { { 0x498, 50 }, { 0x560, 30 }, { 0x5D8, 30 }, { 0x650, 16 }, { 0x690, 64 }, { 0x790, 46 } };
        private static readonly int[,] FireRedLeafGreenPockets = { { 0x298, 30 }, { 0x310, 42 }, { 0x3B8, 30 }, { 0x430, 13 }, { 0x464, 58 }, { 0x54C, 43 } };

        private BindableCollection<ItemData>[] _pockets;
        private BindableCollection<PokemonData> _team;

        public TeamAndItemsBlockData(byte[] data, BlockDataCollection parent)
            : base(data, parent)
        {
        }

        public BindableCollection<ItemData> PCItems
        {
            get { return Pockets[0]; }
        }

        public BindableCollection<ItemData> ItemPocket
        {
            get { return Pockets[1]; }
        }

        public BindableCollection<ItemData> KeyItemPocket
        {
            get { return Pockets[2]; }
        }

        public BindableCollection<ItemData> BallItemPocket
        {
            get { return Pockets[3]; }
        }

        public BindableCollection<ItemData> TMCase
        {
            get { return Pockets[4]; }
        }

        public BindableCollection<ItemData> BerryPocket
        {
            get { return Pockets[5]; }
        }

        public BitArray PokedexSeenB
        {
            get { return GetDexFlags(ForGame(0x938, 0x988, 0x5F8)); }
            set { SetDexFlags(ForGame(0x938, 0x988, 0x5F8), value); }
        }

        /// <summary>
        /// The six team records, decrypted; an empty slot has species 0.
        /// </summary>
        public BindableCollection<PokemonData> Team
        {
            get
            {
                if (_team == null)
                {
                    _team = new BindableCollection<PokemonData>();
                    for (int i = 0; i < 6; i++)
                    {
                        _team.Add(new PokemonData(ByteHelper.SubByteArray(TeamOffset + i * 100, Raw, 100), false));
                    }
                }

                return _team;
            }
        }

        private int TeamOffset
        {
            get { return ForGame(0x238, 0x238, 0x038); }
        }

        private int[,] PocketLayout
        {
            get { return ForGame(RubySapphirePockets, EmeraldPockets, FireRedLeafGreenPockets); }
        }

        /// <summary>
        /// Bag quantities are XORed with the low 16 bits of the security key; the PC items
        /// (pocket 0) are not.
        /// </summary>
        private ushort QuantityKey(int pocket)
        {
            return pocket == 0 ? (ushort)0 : (ushort)Parent.OfType<TrainerInfoBlockData>().First().SecurityKey;
        }

        private BindableCollection<ItemData>[] Pockets
        {
            get
            {
                if (_pockets == null)
                {
                    _pockets = new BindableCollection<ItemData>[6];
                    for (int p = 0; p < 6; p++)
                    {
                        _pockets[p] = new BindableCollection<ItemData>();
                        for (int i = 0; i < PocketLayout[p, 1]; i++)
                        {
                            int offset = PocketLayout[p, 0] + i * 4;
                            _pockets[p].Add(new ItemData
                            {
                                ItemIndex = BitConverter.ToUInt16(Raw, offset),
                                Quantity = (ushort)(BitConverter.ToUInt16(Raw, offset + 2) ^ QuantityKey(p))
                            });
                        }
                    }
                }

                return _pockets;
            }
        }

        /// <summary>
        /// Each pocket is written in its list's order. The team size counts up to the last slot
        /// that holds a species, so a record saved into an empty slot joins the party.
        /// </summary>
        public override byte[] GetFinalData()
        {
            if (_pockets != null)
            {
                for (int p = 0; p < 6; p++)
                {
                    for (int i = 0; i < _pockets[p].Count; i++)
                    {
                        int offset = PocketLayout[p, 0] + i * 4;
                        ByteHelper.ReplaceBytes(Raw, offset, BitConverter.GetBytes(_pockets[p][i].ItemIndex));
                        ByteHelper.ReplaceBytes(Raw, offset + 2, BitConverter.GetBytes((ushort)(_pockets[p][i].Quantity ^ QuantityKey(p))));
                    }
                }
            }

            if (_team != null)
            {
                int teamSize = 0;
                for (int i = 0; i < _team.Count; i++)
                {
                    ByteHelper.ReplaceBytes(Raw, TeamOffset + i * 100, _team[i].GetFinalEncryptedData());
                    if (_team[i].Species != 0)
                        teamSize = i + 1;
                }

                ByteHelper.ReplaceBytes(Raw, TeamOffset - 4, BitConverter.GetBytes(teamSize));
            }

            return base.GetFinalData();
        }
    }
}
