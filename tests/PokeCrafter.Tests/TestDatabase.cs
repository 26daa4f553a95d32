using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using PokeCrafter.Domain.Map;

namespace PokeCrafter.Tests
{
    /// <summary>
    /// Opens the catalogue into AppData.Session as Config/Startup does. Session.Get adds the maps
    /// by scanning the whole assembly, whose WPF types cannot load here, so this adds the same maps
    /// by name.
    /// </summary>
    internal static class TestDatabase
    {
        public static void Open()
        {
            if (AppData.Session != null)
                return;

            AppData.Session = Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.UsingFile("PokemonDb"))
                .Mappings(m => m.FluentMappings
                    .Add<Gen3ItemMap>().Add<Gen3MovesMap>().Add<Gen3PokemonMap>().Add<ImageDataMap>()
                    .Add<LearnableMovesMap>().Add<MetLocationMap>().Add<ExperienceTableMap>())
                .BuildSessionFactory()
                .OpenSession();
        }
    }
}
