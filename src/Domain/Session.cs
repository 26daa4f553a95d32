/*
 * Builds one NHibernate session factory over the SQLite file PokemonDb, registering every Fluent
 * mapping in this assembly, and opens new sessions from it.
 */
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using PokeCrafter.Domain.Map;
using NHibernate;

namespace PokeCrafter.Domain
{
    public class Session
    {
        private static ISessionFactory _sessionFactory;

        private static ISessionFactory SessionFactory
        {
            get
            {
                // The factory is built on the first access and kept in the static field for all
                // later calls.
                if (_sessionFactory == null)
                {
                    _sessionFactory = Fluently.Configure()
                        .Database(SQLiteConfiguration.Standard.UsingFile("PokemonDb"))
                        .Mappings(m => m.FluentMappings.AddFromAssembly(System.Reflection.Assembly.GetExecutingAssembly()))
                        .BuildSessionFactory();
                }

                return _sessionFactory;
            }
        }

        /// <summary>
        /// Each call opens a fresh session that the caller owns and must dispose.
        /// </summary>
        public static ISession Get()
        {
            return SessionFactory.OpenSession();
        }
    }
}
