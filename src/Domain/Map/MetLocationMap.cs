/*
 * Maps MetLocation to the MetLocations table, keyed by Id.
 */
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class MetLocationMap : ClassMap<MetLocation>
    {
        public MetLocationMap()
        {
            Table("MetLocations");
            Id(u => u.Id);
            // Gen3_Id is an ordinary column, distinct from the Id key.
            Map(u => u.Gen3_Id);
            Map(u => u.Gen);
            Map(u => u.Name);
        }
    }
}
