/*
 * Entity read through MetLocationMap; its members are virtual so NHibernate can build proxies for
 * it.
 */
using PokeCrafter.Lib.Gen_3;

namespace PokeCrafter.Domain
{
    public class MetLocation
    {
        public virtual int Id { get; set; }
        public virtual int Gen3_Id { get; set; }
        public virtual int Gen { get; set; }
        public virtual string Name { get; set; }

        /// <summary>
        /// NHibernate needs this parameterless constructor to create instances from rows.
        /// </summary>
        public MetLocation()
        {
        }
    }
}
