/*
 * Backs an editor screen for one Gen 3 Pokémon record. It works on a private copy: either the
 * decrypted bytes cloned from the given PokemonData, or an embedded default .pkm for a new record.
 * Species, level, IVs and EVs feed Data.RecalculateStats. The nature, shiny, ability and gender
 * setters each call PersonalityValueData.Generate and pass the other current values back in.
 * Picker lists come from SaveEditorViewModel caches, and experience and learnset lookups are
 * NHibernate queries on AppData.Session. Edits reach the caller's object only when SaveData copies
 * the working copy back, and closing the screen runs Cleanup.
 */
namespace PokeCrafter.Context.Gen3
{
    using Caliburn.Micro;
    using Lib;
    using Lib.Gen_3;
    using Microsoft.Win32;
    using NHibernate.Criterion;
    using PokeCrafter.Domain;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// A Caliburn.Micro Screen, so DisplayName is its title and OnDeactivateAsync with close set to
    /// true marks the end of its use.
    /// </summary>
    public class PokemonViewModel : Screen
    {
        /// <summary>
        /// The given data is kept as _originalData and is not edited here. A non-blank NickName
        /// marks an existing record, which supplies the title and the bytes. A blank one starts a
        /// new record from the embedded template, and that record takes the save's trainer as
        /// original trainer at the end.
        /// </summary>
        public PokemonViewModel(PokemonData data)
        {
            _originalData = data;
            var blocks = ((SaveData)AppData.CurrentSaveData).BlockDataCollection;
            // Takes the first block whose SectionID is TRAINER_INFO. FirstOrDefault together with
            // the "as" cast leave _trainerInfo null when there is no such block or it has another
            // type. OverrideOT reads its name and both IDs.
            _trainerInfo = blocks.Where(u => u.SectionID == SectionType.TRAINER_INFO).FirstOrDefault() as TrainerInfoBlockData;
            bool isNew = false;
            if (!string.IsNullOrWhiteSpace(data.NickName))
            {
                DisplayName = data.NickName;
                // The decrypted bytes are cloned, so every edit lands in a separate buffer. The
                // caller's object changes only when SaveData calls CopyData.
                Data = new PokemonData((byte[])(data.GetFinalDecryptedData().Clone()), true);
            }
            else
            {
                DisplayName = "New Pokemon Data";
                var assembly = Assembly.GetExecutingAssembly();
                // The template is an embedded resource copied whole into memory before PokemonData
                // is built from it. isNew then makes the constructor call OverrideOT after the
                // species is set.
                using (Stream stream = assembly.GetManifestResourceStream("PokeCrafter.Resources.PKM.Pikachu_Default_FR.pkm"))
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    Data = new PokemonData(memoryStream.ToArray(), true);
                    isNew = true;
                }
            }
            if (ItemsList == null)
            {
                // The item picker leaves out the UNKNOWN and KEY ITEMS pockets as well as every
                // entry with a non-empty Exclusive value.
                ItemsList = (from u in SaveEditorViewModel.ItemsListCache
                             where u.Pocket != "UNKNOWN" && u.Pocket != "KEY ITEMS"
                             && String.IsNullOrEmpty(u.Exclusive) //stay away from overworld field items such as the scooter and bike etc if we aren't in those games.
                             select u).ToList();
                // Item id 0 is inserted first as "(NO ITEM)", so a record holding nothing
                // (ItemHeld 0) matches an entry in the HeldItem lookup below instead of null.
                ItemsList.Insert(0, new Gen3Item { Item_Id = 0, Name = "(NO ITEM)" });
            }

            // Species with Dex_Id 0 or with Pokemon_Id 412 and above are left out, and the rest
            // are ordered by dex number. The SelectedPokemon lookups below search the full
            // PokemonListCache, not this list.
            if (PokemonList == null)
                PokemonList = (from u in SaveEditorViewModel.PokemonListCache where u.Dex_Id != 0 && u.Pokemon_Id < 412 orderby u.Dex_Id select u).ToList();

            if (MovesList == null)
                MovesList = SaveEditorViewModel.MovesListCache;

            if (LanguageList == null)
                LanguageList = new List<Language>
                {
                    Language.Japanese,
                    Language.English,
                    Language.French,
                    Language.Italian,
                    Language.German,
                    Language.Spanish,
                    Language.Korean
                };

            if (GameOriginList == null)
                GameOriginList = new List<GameOrigin>
                { 
                    GameOrigin.Ruby,
                    GameOrigin.Sapphire,
                    GameOrigin.Emerald,
                    GameOrigin.FireRed,
                    GameOrigin.LeafGreen,
                    GameOrigin.ColosseumOrXD,
                    GameOrigin.ColosseumBonusDisc
                };

            if (BallCaughtList == null)
                BallCaughtList = new List<PokeballCaught>
                { 
                    PokeballCaught.MASTERBALL,
                    PokeballCaught.ULTRABALL,
                    PokeballCaught.GREATBALL,
                    PokeballCaught.POKEBALL,
                    PokeballCaught.SAFARIBALL,
                    PokeballCaught.NETBALL,
                    PokeballCaught.DIVEBALL,
                    PokeballCaught.NESTBALL,
                    PokeballCaught.REPEATBALL,
                    PokeballCaught.TIMERBALL,
                    PokeballCaught.LUXURYBALL,
                    PokeballCaught.PREMIERBALL
                };

            // Met locations are those with Gen 3 or later, sorted by name. SelectedLocation
            // searches this list by Gen3_Id.
            if (LocationList == null)
                LocationList = (from u in SaveEditorViewModel.MetLocationListCache
                                where u.Gen >= 3
                                orderby u.Name
                                select u).ToList();

            if (NatureList == null)
                NatureList = new List<Nature>
                {
                    Nature.HARDY,
                    Nature.LONELY,
                    Nature.BRAVE,
                    Nature.ADAMANT,
                    Nature.NAUGHTY,
                    Nature.BOLD,
                    Nature.DOCILE,
                    Nature.RELAXED,
                    Nature.IMPISH,
                    Nature.LAX,
                    Nature.TIMID,
                    Nature.HASTY,
                    Nature.SERIOUS,
                    Nature.JOLLY,
                    Nature.NAIVE,
                    Nature.MODEST,
                    Nature.MILD,
                    Nature.QUIET,
                    Nature.BASHFUL,
                    Nature.RASH,
                    Nature.CALM,
                    Nature.GENTLE,
                    Nature.SASSY,
                    Nature.CAREFUL,
                    Nature.QUIRKY
                };

                if (GenderList == null)
                    GenderList = new List<Gender>
                { 
                    Gender.MALE, 
                    Gender.FEMALE, 
                    Gender.GENDERLESS
                };

                if (PokerusList == null)
                    PokerusList = new List<PokerusStatus>
                    {
                        PokerusStatus.None,
                        PokerusStatus.Infected,
                        PokerusStatus.Cured
                    };

                // This goes through the SelectedPokemon setter. It rewrites Species and sets
                // AbilitySwitch to false with ability index 0. It re-applies Level, which sets
                // Experience to the table total for that level when a row exists, and it
                // recalculates stats. A loaded record therefore leaves the constructor with those
                // values reset.
                SelectedPokemon = SaveEditorViewModel.PokemonListCache.Where(u => u.Pokemon_Id == Data.Species).FirstOrDefault();
                // ItemHeld is matched against the filtered ItemsList. An id missing from it yields
                // null, and the HeldItem setter then writes 0 to ItemHeld.
                HeldItem = ItemsList.Where(u => u.Item_Id == Convert.ToUInt32(Data.ItemHeld)).FirstOrDefault();
                // HiddenPowerType is computed, not stored, so it is announced explicitly once Data
                // is in place.
                NotifyOfPropertyChange(() => HiddenPowerType);

                // OverrideOT comes last because RefreshPID reads SelectedPokemon.GenderRatioByte
                // along with the nature, shininess, ability and gender settled by the steps above.
                if (isNew)
                    OverrideOT();
            }

            /// <summary>
            /// The working copy that every other property reads and writes. Replacing it does not
            /// resync SelectedPokemon or HeldItem; ImportData does that itself afterwards.
            /// </summary>
            public PokemonData Data
            {
                get
                {
                    return _data;
                }
                set
                {
                    _data = value;
                    NotifyOfPropertyChange(() => Data);
                }
            }
            public IList<Gen3Item> ItemsList { get; set; }
            public IList<Gen3Moves> MovesList { get; set; }
            public IList<Language> LanguageList { get; set; }
            public IList<GameOrigin> GameOriginList { get; set; }
            public IList<PokeballCaught> BallCaughtList { get; set; }
            public IList<MetLocation> LocationList { get; set; }

            public IList<Nature> NatureList { get; set; }
            public IList<Gender> GenderList { get; set; }
            public IList<PokerusStatus> PokerusList { get; set; }

            public IList<Gen3Pokemon> PokemonList
            {
                get
                {
                    return _pokemonList;
                }
                set
                {
                    _pokemonList = value;
                    NotifyOfPropertyChange(() => PokemonList);
                }
            }

            /// <summary>
            /// Choosing a species resets everything that depends on it. A null value only raises
            /// the notification and leaves Data alone, so Cleanup can clear it after Data is gone.
            /// </summary>
            public Gen3Pokemon SelectedPokemon
            {
                get
                {
                    return _selectedPokemon;
                }
                set
                {
                    _selectedPokemon = value;
                    NotifyOfPropertyChange(() => SelectedPokemon);

                    if (value != null)
                    {
                        // Species stores Pokemon_Id, while the LimitMoves learnset query uses
                        // Dex_Id.
                        Data.Species = (ushort)value.Pokemon_Id;
                        Data.AbilitySwitch = false; /*this might be the wrong assumption. I don't know if there are pokemon that have multiple abilities but the first ability value will always override the second if it is set.*/  
                        // MultiAbility is true when Ability2 is non-blank. SelectedAbility uses it
                        // to decide whether the personality data must follow the ability switch.
                        MultiAbility = !string.IsNullOrWhiteSpace(value.Ability2);
                        AbilityList = new List<string>
                        {
                            value.Ability1,
                            value.Ability2
                        };
                        // Setting index 0 goes through the SelectedAbility setter. That setter
                        // writes AbilitySwitch false again and regenerates the personality data
                        // only for a two-ability species whose stored switch differs.
                        SelectedAbility = 0;
                        Level = Level; //this will forcibly recalculate stats etc.
                        Data.RecalculateStats();

                        // MultiGender and SelectedGender both read the new species'
                        // GenderRatioByte, so their bindings are told to read them again.
                        NotifyOfPropertyChange(() => MultiGender);
                        NotifyOfPropertyChange(() => SelectedGender);

                        // Turning the limit off puts back the full move catalogue, since the
                        // previous species' learnset no longer applies.
                        LimitMoves = false;
                    }
                }
            }

            /// <summary>
            /// Nothing is cached. The getter finds the entry whose Gen3_Id equals Data.MetLocation
            /// and returns null when Data is null or no entry matches. The setter stores Gen3_Id
            /// cast to a byte and ignores null, so clearing the picker keeps the stored location.
            /// </summary>
            public MetLocation SelectedLocation
            {
                get
                {
                    if (Data != null)
                    {
                        var loc = LocationList.Where(u => u.Gen3_Id == Data.MetLocation).FirstOrDefault();
                        if (loc != null)
                            return loc;
                    }
                    return null;
                }
                set
                {
                    if (Data != null && value != null)
                    {
                        Data.MetLocation = (byte)value.Gen3_Id;
                    }
                    NotifyOfPropertyChange(() => SelectedLocation);
                }
            }

            public bool MultiAbility
            {
                get
                {
                    return _multiAbility;
                }
                set
                {
                    _multiAbility = value;
                    NotifyOfPropertyChange(() => MultiAbility);
                }
            }

            /// <summary>
            /// Index 0 is Ability1 and index 1 is Ability2. SelectedAbility treats any nonzero
            /// index as the second ability.
            /// </summary>
            public List<string> AbilityList
            {
                get
                {
                    return _abilityList;
                }
                set
                {
                    _abilityList = value;
                    NotifyOfPropertyChange(() => AbilityList);
                }
            }

            /// <summary>
            /// Turning the limit on narrows MovesList to the moves listed for the species' Dex_Id
            /// under VersionGroupId 6, but only if every current move is in that list. Otherwise a
            /// message is shown, the flag stays false and MovesList is left as it was. Without a
            /// SelectedPokemon the value is ignored and only the notification fires.
            /// </summary>
            public bool LimitMoves
            {
                get
                {
                    return _limitMoves;
                }
                set
                {
                    if (SelectedPokemon != null)
                    {
                        if (value)
                        {
                            // The query runs against AppData.Session each time the flag is turned
                            // on, and only the MoveId of each row is kept.
                            var learnableMoves = AppData.Session.QueryOver<LearnableMoves>()
                                .Where(u => u.PokemonId == SelectedPokemon.Dex_Id)
                                .And(u => u.VersionGroupId == 6)
                                .List()
                                .Select(u => u.MoveId)
                                .ToList();

                            // Every current move is checked before MovesList is narrowed, because
                            // the SelectedMoveN getters search MovesList. A move missing from the
                            // narrowed list would make its getter return null. An empty slot (move 0
                            // has no catalogue entry, so its getter returns null) passes.
                            if (SelectedMove1 != null && !learnableMoves.Contains(SelectedMove1.Move_Id))
                            {
                                MessageBox.Show("Move 1 is unlearnable. Please change it to a valid move first before continuing.");
                                // The backing field is written directly, which avoids running this
                                // validation again. The notification makes the bound control read
                                // false again.
                                _limitMoves = false;
                                NotifyOfPropertyChange(() => LimitMoves);
                                return;
                            }
                            if (SelectedMove2 != null && !learnableMoves.Contains(SelectedMove2.Move_Id))
                            {
                                MessageBox.Show("Move 2 is unlearnable. Please change it to a valid move first before continuing.");
                                _limitMoves = false;
                                NotifyOfPropertyChange(() => LimitMoves);
                                return;
                            }
                            if (SelectedMove3 != null && !learnableMoves.Contains(SelectedMove3.Move_Id))
                            {
                                MessageBox.Show("Move 3 is unlearnable. Please change it to a valid move first before continuing.");
                                _limitMoves = false;
                                NotifyOfPropertyChange(() => LimitMoves);
                                return;
                            }
                            if (SelectedMove4 != null && !learnableMoves.Contains(SelectedMove4.Move_Id))
                            {
                                MessageBox.Show("Move 4 is unlearnable. Please change it to a valid move first before continuing.");
                                _limitMoves = false;
                                NotifyOfPropertyChange(() => LimitMoves);
                                return;
                            }

                            // Each current move was just checked against the learnset, so the
                            // SelectedMoveN getters still find them in the narrowed list.
                            _limitMoves = true;
                            MovesList = (from u in SaveEditorViewModel.MovesListCache
                                         where learnableMoves.Contains(u.Move_Id)
                                         select u).ToList();

                        }
                        else
                        {
                            _limitMoves = false;
                            // Switching off assigns the cache list itself, so MovesList and
                            // MovesListCache refer to the same list again.
                            MovesList = SaveEditorViewModel.MovesListCache;
                        }

                    }
                    // Raised on every path that gets here, including a set made while no species
                    // is selected.
                    NotifyOfPropertyChange(() => LimitMoves);
                }
            }

            /// <summary>
            /// Holds an index into AbilityList. Convert.ToBoolean maps 0 to false and any other
            /// value to true, so 1 selects the second ability. With no Data, only the stored index
            /// and its notification change.
            /// </summary>
            public int SelectedAbility
            {
                get
                {
                    return _selectedAbility;
                }
                set
                {
                    _selectedAbility = value;
                    NotifyOfPropertyChange(() => SelectedAbility);

                    if (Data == null)
                        return;

                    Data.AbilitySwitch = Convert.ToBoolean(value);

                    // The personality data carries its own ability switch. It is regenerated only
                    // for a species with a second ability and only when the two switches disagree,
                    // with the current nature, shininess and gender passed back in. Example: going
                    // from 0 to 1 on a two-ability species whose personality switch is false calls
                    // Generate with true.
                    if (MultiAbility && Data.AbilitySwitch != Data.PersonalityValueData.AbilitySwitch)
                        Data.PersonalityValueData.Generate(SelectedNature, IsShiny, Data.AbilitySwitch, SelectedGender, SelectedPokemon.GenderRatioByte);
                }
            }

            /// <summary>
            /// Nature is read from the personality data, and HARDY is returned when there is no
            /// Data. Setting a different nature calls Generate with it plus the current shininess,
            /// ability index and gender. Setting the same nature only notifies.
            /// </summary>
            public Nature SelectedNature
            {
                get
                {
                    if (Data != null)
                        return Data.PersonalityValueData.Nature;
                    return Nature.HARDY;
                }
                set
                {
                    if (value != Data.PersonalityValueData.Nature)
                        Data.PersonalityValueData.Generate(value, IsShiny, Convert.ToBoolean(SelectedAbility), SelectedGender, SelectedPokemon.GenderRatioByte);
                    NotifyOfPropertyChange(() => SelectedNature);
                }
            }

            /// <summary>
            /// Gender is derived by comparing GenderByte with the species' ratio. A ratio of 0xFF
            /// gives GENDERLESS, a GenderByte at or above the ratio gives MALE, and one below gives
            /// FEMALE. Example: with ratio 0x7F, GenderByte 0x80 gives MALE and 0x10 gives FEMALE.
            /// With ratio 0x00 every GenderByte gives MALE.
            /// </summary>
            public Gender SelectedGender
            {
                get
                {
                    if (Data == null)
                        return Gender.GENDERLESS;

                    var ratio = SelectedPokemon.GenderRatioByte;

                    if (ratio == 0xFF)
                        return Gender.GENDERLESS;
                    if (Data.PersonalityValueData.GenderByte >= ratio)
                        return Gender.MALE;
                    return Gender.FEMALE;
                }
                set
                {
                    // Only a real change regenerates anything. A request for GENDERLESS on a
                    // species whose ratio is not 0xFF is refused with a message, and the
                    // notification before the message makes the picker show the existing gender
                    // again. Any other change calls Generate with the requested gender and the
                    // current nature, shininess and ability.
                    if (value != SelectedGender)
                    {
                        if (SelectedPokemon.GenderRatioByte != 0xFF && value == Gender.GENDERLESS)
                        {
                            NotifyOfPropertyChange(() => SelectedGender);
                            MessageBox.Show("Pokemon cannot be Genderless");
                            return;
                        }

                        Data.PersonalityValueData.Generate(SelectedNature, IsShiny, Convert.ToBoolean(SelectedAbility), value, SelectedPokemon.GenderRatioByte);
                    }
                    NotifyOfPropertyChange(() => SelectedGender);
                }
            }

            /// <summary>
            /// Returns false without a species and for ratios 0xFF, 0x00 and 0xFE, which this class
            /// treats as offering no gender choice. Every other ratio returns true.
            /// </summary>
            public bool MultiGender
            {
                get
                {
                    if (SelectedPokemon == null)
                        return false;
                    var ratio = SelectedPokemon.GenderRatioByte;
                    if (ratio == 0xFF || ratio == 0x00 || ratio == 0xFE)
                        return false;
                    else
                        return true;
                }
            }

            /// <summary>
            /// The flag is read from the personality data, and false is returned without Data.
            /// Setting a different value calls Generate with it plus the current nature, ability
            /// and gender.
            /// </summary>
            public bool IsShiny
            {
                get
                {
                    return Data != null && Data.PersonalityValueData.IsShiny;
                }
                set
                {
                    if (value != Data.PersonalityValueData.IsShiny)
                        Data.PersonalityValueData.Generate(SelectedNature, value, Convert.ToBoolean(SelectedAbility), SelectedGender, SelectedPokemon.GenderRatioByte);
                    NotifyOfPropertyChange(() => IsShiny);
                }
            }


            /// <summary>
            /// Writing the trainer ID is followed by RefreshPID, which calls Generate again with
            /// the current nature, shininess, ability and gender. The secret ID setter below does
            /// the same.
            /// </summary>
            public ushort OTID
            {
                get
                {
                    if (Data != null)
                        return Data.OTID;
                    return 0;
                }
                set
                {
                    Data.OTID = value;
                    RefreshPID();
                    NotifyOfPropertyChange(() => OTID);
                }
            }

            public ushort OTSecretID
            {
                get
                {
                    if (Data != null)
                        return Data.SecretID;
                    return 0;
                }
                set
                {
                    Data.SecretID = value;
                    RefreshPID();
                    NotifyOfPropertyChange(() => OTSecretID);
                }
            }

            /// <summary>
            /// A null item writes 0, the same id the "(NO ITEM)" entry carries. Otherwise Item_Id
            /// is cast to ushort and stored.
            /// </summary>
            public Gen3Item HeldItem
            {
                get
                {
                    return _heldItem;
                }
                set
                {
                    _heldItem = value;
                    NotifyOfPropertyChange(() => HeldItem);
                    if (Data != null)
                    {
                        if (value != null)
                        {
                            Data.ItemHeld = (ushort)value.Item_Id;
                        }
                        else
                            Data.ItemHeld = 0;
                    }
                }
            }

            /// <summary>
            /// Writes Data.Experience directly without touching Level. The Level setter is what
            /// derives experience from the table.
            /// </summary>
            public uint Experience
            {
                get
                {
                    if (Data != null)
                        return Data.Experience;
                    return 0;
                }
                set
                {
                    Data.Experience = value;
                    NotifyOfPropertyChange(() => Experience);
                }
            }

            /// <summary>
            /// Set only by the Level setter, to the level-100 total for the species' experience
            /// type. It stays 0 until that row is found.
            /// </summary>
            public uint ExperienceMax
            {
                get
                {
                    return _experienceMax;
                }
                set
                {
                    _experienceMax = value;
                    NotifyOfPropertyChange(() => ExperienceMax);
                }
            }

            /// <summary>
            /// Setting a level overwrites Experience with the table total for that level and
            /// experience type when a row exists, then recalculates stats. Without a
            /// SelectedPokemon only Data.Level changes. Example: if the type's level-50 row holds
            /// 125000, Level = 50 sets Experience to 125000 and ExperienceMax to the type's
            /// level-100 total.
            /// </summary>
            public byte Level
            {
                get
                {
                    if (Data != null)
                        return Data.Level;
                    return 1;
                }
                set
                {
                    Data.Level = value;
                    NotifyOfPropertyChange(() => Level);

                    if (SelectedPokemon != null)
                    {
                        var expType = SelectedPokemon.ExperienceType;

                        // Take(1) followed by SingleOrDefault yields one row or null. A missing
                        // row leaves Experience and ExperienceMax unchanged.
                        var result = AppData.Session.QueryOver<ExperienceTable>()
                            .Where(
                            u => u.ExperienceType == expType
                                && u.Level == value
                            ).Take(1)
                            .SingleOrDefault();

                        var maxResult = AppData.Session.QueryOver<ExperienceTable>()
                            .Where(
                            u => u.ExperienceType == expType
                                && u.Level == 100
                            ).Take(1)
                            .SingleOrDefault();

                        if (result != null)
                        {
                            Experience = (uint)result.TotalExperience;

                            if (maxResult != null)
                            {
                                ExperienceMax = (uint)maxResult.TotalExperience;
                            }

                        }
                        // Stats are recalculated whether or not a table row was found.
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// The getter looks up Data.Move1 in the current MovesList, so it returns null for an
            /// empty slot or for a move missing from a narrowed list. The setter ignores null, so
            /// clearing the picker keeps the stored move. It then announces TotalPP1, whose getter
            /// recomputes and stores the PP for the new move.
            /// </summary>
            public Gen3Moves SelectedMove1
            {
                get
                {
                    if (MovesList != null)
                        return MovesList.Where(u => u.Move_Id == Data.Move1).FirstOrDefault();
                    else
                        return null;
                }
                set
                {
                    if (Data != null && value != null)
                        Data.Move1 = (ushort)value.Move_Id;
                    NotifyOfPropertyChange(() => SelectedMove1);
                    NotifyOfPropertyChange(() => TotalPP1);
                }
            }

            /// <summary>
            /// Same as SelectedMove1, for the second slot and TotalPP2.
            /// </summary>
            public Gen3Moves SelectedMove2
            {
                get
                {
                    if (MovesList != null)
                        return MovesList.Where(u => u.Move_Id == Data.Move2).FirstOrDefault();
                    else
                        return null;
                }
                set
                {
                    if (Data != null && value != null)
                        Data.Move2 = (ushort)value.Move_Id;
                    NotifyOfPropertyChange(() => SelectedMove2);
                    NotifyOfPropertyChange(() => TotalPP2);
                }
            }

            /// <summary>
            /// Same as SelectedMove1, for the third slot and TotalPP3.
            /// </summary>
            public Gen3Moves SelectedMove3
            {
                get
                {
                    if (MovesList != null)
                        return MovesList.Where(u => u.Move_Id == Data.Move3).FirstOrDefault();
                    else
                        return null;
                }
                set
                {
                    if (Data != null && value != null)
                        Data.Move3 = (ushort)value.Move_Id;
                    NotifyOfPropertyChange(() => SelectedMove3);
                    NotifyOfPropertyChange(() => TotalPP3);
                }
            }

            /// <summary>
            /// Same as SelectedMove1, for the fourth slot and TotalPP4.
            /// </summary>
            public Gen3Moves SelectedMove4
            {
                get
                {
                    if (MovesList != null)
                        return MovesList.Where(u => u.Move_Id == Data.Move4).FirstOrDefault();
                    else
                        return null;
                }
                set
                {
                    if (Data != null && value != null)
                        Data.Move4 = (ushort)value.Move_Id;
                    NotifyOfPropertyChange(() => SelectedMove4);
                    NotifyOfPropertyChange(() => TotalPP4);
                }
            }

            /// <summary>
            /// The PP bonus count is stored in Data. Changing it announces TotalPP1 so the stored
            /// PP is recomputed.
            /// </summary>
            public byte Move1PPBonus
            {
                get
                {
                    return Data.Move1PPBonus;
                }
                set
                {
                    Data.Move1PPBonus = value;
                    NotifyOfPropertyChange(() => Move1PPBonus);
                    NotifyOfPropertyChange(() => TotalPP1);
                }
            }

            /// <summary>
            /// The getter both computes and stores. PP becomes the base PP plus one fifth of it,
            /// rounded down, for each bonus, and that value is written to Data.Move1PP before it is
            /// returned. Example: base 35 with bonus 3 gives 35 + 7 * 3 = 56, and base 5 with bonus
            /// 2 gives 7. An empty slot returns 0 and writes nothing. Convert.ToByte throws an
            /// OverflowException if the sum exceeds 255.
            /// </summary>
            public byte TotalPP1
            {
                get
                {
                    if (SelectedMove1 != null)
                    {
                        int pp = SelectedMove1.PP;
                        uint pp_ups = (uint)(pp / 5.0);
                        uint total_pp_increase = pp_ups * Move1PPBonus;
                        Data.Move1PP = Convert.ToByte(pp + total_pp_increase);
                        return Data.Move1PP;
                    }
                    return 0;
                }
            }


            /// <summary>
            /// Same as Move1PPBonus, for the second slot.
            /// </summary>
            public byte Move2PPBonus
            {
                get
                {
                    return Data.Move2PPBonus;
                }
                set
                {
                    Data.Move2PPBonus = value;
                    NotifyOfPropertyChange(() => Move2PPBonus);
                    NotifyOfPropertyChange(() => TotalPP2);
                }
            }

            /// <summary>
            /// Same calculation as TotalPP1, stored into Data.Move2PP.
            /// </summary>
            public byte TotalPP2
            {
                get
                {
                    if (SelectedMove2 != null)
                    {
                        int pp = SelectedMove2.PP;
                        uint pp_ups = (uint)(pp / 5.0);
                        uint total_pp_increase = pp_ups * Move2PPBonus;
                        Data.Move2PP = Convert.ToByte(pp + total_pp_increase);
                        return Data.Move2PP;
                    }
                    return 0;
                }
            }


            /// <summary>
            /// Same as Move1PPBonus, for the third slot.
            /// </summary>
            public byte Move3PPBonus
            {
                get
                {
                    return Data.Move3PPBonus;
                }
                set
                {
                    Data.Move3PPBonus = value;
                    NotifyOfPropertyChange(() => Move3PPBonus);
                    NotifyOfPropertyChange(() => TotalPP3);
                }
            }

            /// <summary>
            /// Same calculation as TotalPP1, stored into Data.Move3PP.
            /// </summary>
            public byte TotalPP3
            {
                get
                {
                    if (SelectedMove3 != null)
                    {
                        int pp = SelectedMove3.PP;
                        uint pp_ups = (uint)(pp / 5.0);
                        uint total_pp_increase = pp_ups * Move3PPBonus;
                        Data.Move3PP = Convert.ToByte(pp + total_pp_increase);
                        return Data.Move3PP;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Same as Move1PPBonus, for the fourth slot.
            /// </summary>
            public byte Move4PPBonus
            {
                get
                {
                    return Data.Move4PPBonus;
                }
                set
                {
                    Data.Move4PPBonus = value;
                    NotifyOfPropertyChange(() => Move4PPBonus);
                    NotifyOfPropertyChange(() => TotalPP4);
                }
            }

            /// <summary>
            /// Same calculation as TotalPP1, stored into Data.Move4PP.
            /// </summary>
            public byte TotalPP4
            {
                get
                {
                    if (SelectedMove4 != null)
                    {
                        int pp = SelectedMove4.PP;
                        uint pp_ups = (uint)(pp / 5.0);
                        uint total_pp_increase = pp_ups * Move4PPBonus;
                        Data.Move4PP = Convert.ToByte(pp + total_pp_increase);
                        return Data.Move4PP;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// The getter returns 0 without Data, and the setter does nothing without Data.
            /// Otherwise it stores the IV and raises a notification named HPIV, the member the
            /// expression names. It then recalculates stats and announces HiddenPowerType again,
            /// since that value depends on all six IVs.
            /// </summary>
            public byte HPIV
            {
                get
                {
                    if (Data != null)
                        return Data.HPIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.HPIV = value;
                        NotifyOfPropertyChange(() => Data.HPIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// EVs feed the stats but not hidden power, so this setter skips the HiddenPowerType
            /// notification.
            /// </summary>
            public byte HPEV
            {
                get
                {
                    return Data.HPEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.HPEV = value;
                        NotifyOfPropertyChange(() => Data.HPEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Follows HPIV for Attack, including the HiddenPowerType notification.
            /// </summary>
            public byte AttackIV
            {
                get
                {
                    if (Data != null)
                        return Data.AttackIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.AttackIV = value;
                        NotifyOfPropertyChange(() => Data.AttackIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// Follows HPEV for Attack.
            /// </summary>
            public byte AttackEV
            {
                get
                {
                    return Data.AttackEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.AttackEV = value;
                        NotifyOfPropertyChange(() => Data.AttackEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Follows HPIV for Defense.
            /// </summary>
            public byte DefenseIV
            {
                get
                {
                    if (Data != null)
                        return Data.DefenseIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.DefenseIV = value;
                        NotifyOfPropertyChange(() => Data.DefenseIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// Follows HPEV for Defense.
            /// </summary>
            public byte DefenseEV
            {
                get
                {
                    return Data.DefenseEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.DefenseEV = value;
                        NotifyOfPropertyChange(() => Data.DefenseEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Follows HPIV for Speed.
            /// </summary>
            public byte SpeedIV
            {
                get
                {
                    if (Data != null)
                        return Data.SpeedIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpeedIV = value;
                        NotifyOfPropertyChange(() => Data.SpeedIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// Follows HPEV for Speed.
            /// </summary>
            public byte SpeedEV
            {
                get
                {
                    return Data.SpeedEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpeedEV = value;
                        NotifyOfPropertyChange(() => Data.SpeedEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Follows HPIV for Special Attack.
            /// </summary>
            public byte SpecialAttackIV
            {
                get
                {
                    if (Data != null)
                        return Data.SpecialAttackIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpecialAttackIV = value;
                        NotifyOfPropertyChange(() => Data.SpecialAttackIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// Follows HPEV for Special Attack.
            /// </summary>
            public byte SpecialAttackEV
            {
                get
                {
                    return Data.SpecialAttackEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpecialAttackEV = value;
                        NotifyOfPropertyChange(() => Data.SpecialAttackEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Follows HPIV for Special Defense.
            /// </summary>
            public byte SpecialDefenseIV
            {
                get
                {
                    if (Data != null)
                        return Data.SpecialDefenseIV;
                    return 0;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpecialDefenseIV = value;
                        NotifyOfPropertyChange(() => Data.SpecialDefenseIV);
                        Data.RecalculateStats();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                    }
                }
            }

            /// <summary>
            /// Follows HPEV for Special Defense.
            /// </summary>
            public byte SpecialDefenseEV
            {
                get
                {
                    return Data.SpecialDefenseEV;
                }
                set
                {
                    if (Data != null)
                    {
                        Data.SpecialDefenseEV = value;
                        NotifyOfPropertyChange(() => Data.SpecialDefenseEV);
                        Data.RecalculateStats();
                    }
                }
            }

            /// <summary>
            /// Builds "type [power]" from the IVs. For the type, the lowest bit of each IV is
            /// weighted 1, 2, 4, 8, 16 and 32 in the order HP, Attack, Defense, Speed, Special
            /// Attack, Special Defense. The sum, from 0 to 63, is scaled by 15/63 and floored into
            /// the HiddenPowerType enum. Bit 1 of each IV, with the same weights, gives the power
            /// as sum * 40 / 63 + 30, floored, which ranges from 30 to 70.
            /// </summary>
            public string HiddenPowerType
            {
                get
                {
                    int aIV = HPIV & 1;
                    int bIV = AttackIV & 1;
                    int cIV = DefenseIV & 1;
                    int dIV = SpeedIV & 1;
                    int eIV = SpecialAttackIV & 1;
                    int fIV = SpecialDefenseIV & 1;

                    // Example: if all six IVs are 31 every low bit is set, the sum is 63, and 63 *
                    // 15 / 63 gives enum value 15. An all-even set gives 0.
                    var hp_type = (HiddenPowerType)Math.Floor((aIV + (bIV * 2.0) + (cIV * 4.0) + (dIV * 8.0) + (eIV * 16.0) + (fIV * 32.0)) * 15 / 63);

                    int uIV = (HPIV & 2) > 0 ? 1 : 0;
                    int vIV = (AttackIV & 2) > 0 ? 1 : 0;
                    int wIV = (DefenseIV & 2) > 0 ? 1 : 0;
                    int xIV = (SpeedIV & 2) > 0 ? 1 : 0;
                    int yIV = (SpecialAttackIV & 2) > 0 ? 1 : 0;
                    int zIV = (SpecialDefenseIV & 2) > 0 ? 1 : 0;

                    // Example: 31 is 11111 in binary, so bit 1 is set in all six IVs, the sum is
                    // 63 and the power is 63 * 40 / 63 + 30 = 70. All IVs at 0 give 30.
                    var hp_pow = Math.Floor(((uIV) + (vIV * 2.0) + (wIV * 4.0) + (xIV * 8.0) + (yIV * 16.0) + (zIV * 32.0)) * 40 / 63 + 30);//this formula comes from Bulbapedia.

                    // The enum is formatted by member name, or by its number if no member has that
                    // value.
                    return String.Format("{0} [{1}]", hp_type, hp_pow);
                }
            }

            /// <summary>
            /// Makes the save's trainer the original trainer, taking the name, public ID and secret
            /// ID from the trainer info block. It writes Data directly instead of going through the
            /// OTID setters, so RefreshPID runs once instead of twice. The two ID properties are
            /// announced explicitly for that reason.
            /// </summary>
            public void OverrideOT()
            {
                if (Data != null)
                {
                    Data.OTName = _trainerInfo.Name;
                    Data.OTID = _trainerInfo.PublicTrainerId;
                    Data.SecretID = _trainerInfo.SecretTrainerId;
                    NotifyOfPropertyChange(() => OTID);
                    NotifyOfPropertyChange(() => OTSecretID);
                    RefreshPID();
                }
            }

            /// <summary>
            /// Needs both Data and SelectedPokemon. It passes the current nature, shininess,
            /// ability switch and gender back into Generate together with the species' gender
            /// ratio, and raises no notifications itself.
            /// </summary>
            public void RefreshPID()
            {
                Data.PersonalityValueData.Generate(SelectedNature, IsShiny, Convert.ToBoolean(SelectedAbility), SelectedGender, SelectedPokemon.GenderRatioByte);
            }

            /// <summary>
            /// Copies the species name into NickName. Does nothing without Data or a species.
            /// </summary>
            public void SetDefaultName()
            {
                if (Data != null && SelectedPokemon != null)
                    Data.NickName = SelectedPokemon.Name;
            }

            /// <summary>
            /// Each marking method toggles one flag, so calling it twice restores the original
            /// value.
            /// </summary>
            public void SetBitmarkCircle()
            {
                if (Data != null)
                    Data.BitMarkCircle = !Data.BitMarkCircle;
            }

            public void SetBitmarkSquare()
            {
                if (Data != null)
                    Data.BitMarkSquare = !Data.BitMarkSquare;
            }

            public void SetBitmarkTriangle()
            {
                if (Data != null)
                    Data.BitMarkTriangle = !Data.BitMarkTriangle;
            }

            public void SetBitmarkHeart()
            {
                if (Data != null)
                    Data.BitMarkHeart = !Data.BitMarkHeart;
            }

            /// <summary>
            /// Returns the working copy, not the object passed to the constructor.
            /// </summary>
            public PokemonData GetData()
            {
                return Data;
            }

            /// <summary>
            /// The only place edits reach the caller's object: CopyData takes the working copy's
            /// contents into _originalData.
            /// </summary>
            public void SaveData()
            {
                _originalData.CopyData(Data);
            }

            /// <summary>
            /// ShowDialog returns bool?, so comparing with true treats both cancel and null as no.
            /// Errors from writing the file are shown as message text instead of propagating.
            /// </summary>
            public void ExportData()
            {
                SaveFileDialog dlg = new SaveFileDialog();

                dlg.Filter = "Pokemon File|*.pkm";
                dlg.DefaultExt = ".pkm";

                if (dlg.ShowDialog() == true)
                {
                    try
                    {
                        Data.SavePKMData(dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            /// <summary>
            /// Replaces the working copy with the chosen file's bytes, then resyncs in the same
            /// order as the constructor. SelectedPokemon's setter resets the ability switch,
            /// experience and move limit for the loaded species, HeldItem maps ItemHeld and writes
            /// 0 if the id is not listed, and Refresh notifies every binding. If reading the file
            /// or building PokemonData throws, Data keeps its previous value.
            /// </summary>
            public void ImportData()
            {
                OpenFileDialog dlg = new OpenFileDialog();

                dlg.Filter = "Pokemon File|*.pkm";
                dlg.DefaultExt = ".pkm";

                if (dlg.ShowDialog() == true)
                {
                    try
                    {
                        Data = new PokemonData(File.ReadAllBytes(dlg.FileName), true);
                        SelectedPokemon = SaveEditorViewModel.PokemonListCache.Where(u => u.Pokemon_Id == Data.Species).FirstOrDefault();
                        HeldItem = ItemsList.Where(u => u.Item_Id == Convert.ToUInt32(Data.ItemHeld)).FirstOrDefault();
                        NotifyOfPropertyChange(() => HiddenPowerType);
                        Refresh();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            /// <summary>
            /// Releases references when the screen closes. Data is cleared first, so the HeldItem,
            /// SelectedPokemon and SelectedLocation setters, which write only when Data and the
            /// value are non-null, write nothing back.
            /// </summary>
            public void Cleanup()
            {
                _originalData = null;
                _trainerInfo = null;
                Data = null;
                HeldItem = null;
                SelectedPokemon = null;
                PokemonList = null;
                AbilityList = null;
                MovesList = null;
                LanguageList = null;
                BallCaughtList = null;
                GameOriginList = null;
                LocationList = null;
                SelectedLocation = null;
            }

            protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
            {
                // Cleanup runs only on close, so a screen that is activated again keeps its data.
                if (close)
                    Cleanup();
                return base.OnDeactivateAsync(close, cancellationToken);
            }

            /// <summary>
            /// _originalData is the caller's record and is changed only by SaveData. _data is the
            /// working copy behind Data, and _trainerInfo supplies OverrideOT.
            /// </summary>
            PokemonData _originalData;
            TrainerInfoBlockData _trainerInfo;
            PokemonData _data;

            IList<Gen3Pokemon> _pokemonList;
            Gen3Pokemon _selectedPokemon;

            bool _multiAbility;
            List<string> _abilityList;

            bool _limitMoves;

            int _selectedAbility;

            Gen3Item _heldItem;

            /// <summary>
            /// Set only by the Level setter.
            /// </summary>
            uint _experienceMax;
        }
    }
