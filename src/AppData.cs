/*
 * Static holder for the game data, save data, save file name and database session; Flush clears
 * the first three but keeps Session.
 */
using NHibernate;
using PokeCrafter.Lib;

namespace PokeCrafter
{
    public class AppData
    {
        public static IGenData CurrentData { get; set; }
        public static ISaveData CurrentSaveData { get; set; }
        public static string CurrentSaveDataFileName { get; set; }
        public static ISession Session { get; set; }

        public static void Flush()
        {
            CurrentData = null;
            CurrentSaveData = null;
            CurrentSaveDataFileName = null;
        }
    }
}
