/*
 * Maps raw numbers for third-generation data to named values. The enums with an explicit
 * underlying type and explicit values fix both their storage size and their numbering. The rest
 * number their members from zero in declaration order, so inserting or reordering a member changes
 * its value. StatusCondition packs a sleep counter and single-bit flags into one byte.
 */
namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// Members take 0, 1 and 2 in declaration order, so a default-initialised value is None.
    /// </summary>
    public enum PokerusStatus
    {
        None,
        Infected,
        Cured
    }

    public enum Gender : byte
    {
        MALE = 0x00,
        FEMALE = 0x01,
        GENDERLESS = 0x02
    }

    /// <summary>
    /// Healthy clears every bit, and Poison through BadPoison each take one bit, from 0x08 up to
    /// 0x80, above the three sleep bits.
    /// </summary>
    public enum StatusCondition : byte
    {
        Healthy = 0x00,

        /// <summary>
        /// The low three bits count the turns left asleep, from 1 to 7.
        /// </summary>
        Sleep_1 = 0x01,
        Sleep_2 = 0x02,
        Sleep_3 = 0x03,
        Sleep_4 = 0x04,
        Sleep_5 = 0x05,
        Sleep_6 = 0x06,
        Sleep_7 = 0x07,

        Poison = 0x08,
        Burn = 0x10,
        Freeze = 0x20,
        Paralysis = 0x40,
        BadPoison = 0x80
    }

    /// <summary>
    /// Values are implicit, running from 0 for TRAINER_INFO to 13 for PC_BUFFER_I, and are stored
    /// as a ushort.
    /// </summary>
    public enum SectionType : ushort
    {
        TRAINER_INFO,
        TEAM_AND_ITEMS,
        UNKNOWN_1,
        UNKNOWN_2,
        RIVAL_INFO,
        PC_BUFFER_A,
        PC_BUFFER_B,
        PC_BUFFER_C,
        PC_BUFFER_D,
        PC_BUFFER_E,
        PC_BUFFER_F,
        PC_BUFFER_G,
        PC_BUFFER_H,
        PC_BUFFER_I
    }

    public enum GameCode : uint
    {
        RUBY_SAPPHIRE,
        FIRERED_LEAFGREEN,
        EMERALD
    }

    /// <summary>
    /// Each name orders the four letters G, A, E and M, and the 24 members cover every permutation;
    /// values follow declaration order, so GAEM is 0 and MEAG is 23.
    /// </summary>
    public enum SubDataOrder
    {
	    GAEM,
        GAME,
        GEAM,
        GEMA,
        GMAE,
        GMEA,
        AGEM,
        AGME,
        AEGM,
        AEMG,
        AMGE,
        AMEG,
        EGAM,
        EGMA,
        EAGM,
        EAMG,
        EMGA,
        EMAG,
        MGAE,
        MGEA,
        MAGE,
        MAEG,
        MEGA,
        MEAG
    }

    /// <summary>
    /// Values jump from 0x05 to 0x0F and 0x10, so the numbers 6 to 14 have no name.
    /// </summary>
    public enum GameOrigin : byte
    {
        ColosseumBonusDisc = 0x00,
        Sapphire = 0x01,
        Ruby = 0x02,
        Emerald = 0x03,
        FireRed = 0x04,
        LeafGreen = 0x05,
        ColosseumOrXD = 0x0F,
        Unknown = 0x10
    }

    /// <summary>
    /// Values run from 513 to 520, which puts 0x02 in the high byte and 1 to 8 in the low byte.
    /// </summary>
    public enum Language : ushort
    {
        Japanese = 513,
        English = 514,
        French = 515,
        Italian = 516,
        German = 517,
        Korean = 518,
        Spanish = 519,
        Unknown = 520
    }

    /// <summary>
    /// The sixteen members take the values 0 to 15 in declaration order.
    /// </summary>
    public enum HiddenPowerType
    {
        FIGHTING,
        FLYING,
        POISON,
        GROUND,
        ROCK,
        BUG,
        GHOST,
        STEEL,
        FIRE,
        WATER,
        GRASS,
        ELECTRIC,
        PSYCHIC,
        ICE,
        DRAGON,
        DARK
    }

    /// <summary>
    /// Values run from 0 to 24; for a personality value of 52, 52 mod 25 is 2, which is BRAVE.
    /// </summary>
    public enum Nature : byte
    {
        /// <summary>
        /// The nature is the personality value mod 25, in this order.
        /// </summary>
        HARDY,
        LONELY,
        BRAVE,
        ADAMANT,
        NAUGHTY,
        BOLD,
        DOCILE,
        RELAXED,
        IMPISH,
        LAX,
        TIMID,
        HASTY,
        SERIOUS,
        JOLLY,
        NAIVE,
        MODEST,
        MILD,
        QUIET,
        BASHFUL,
        RASH,
        CALM,
        GENTLE,
        SASSY,
        CAREFUL,
        QUIRKY
    }

    /// <summary>
    /// No member has the value zero, so a cast from 0 gives an unnamed value.
    /// </summary>
    public enum PokeballCaught : byte
    {
        /// <summary>
        /// The ball numbers match their item indexes.
        /// </summary>
        MASTERBALL = 0x01,
        ULTRABALL = 0x02,
        GREATBALL = 0x03,
        POKEBALL = 0x04,
        SAFARIBALL = 0x05,
        NETBALL = 0x06,
        DIVEBALL = 0x07,
        NESTBALL = 0x08,
        REPEATBALL = 0x09,
        TIMERBALL = 0x0A,
        LUXURYBALL = 0x0B,
        PREMIERBALL = 0x0C
    }
}
