using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class ExperienceTableMap : ClassMap<ExperienceTable>
    {
        /// <summary>
        /// One row per growth type and level, holding the total experience at that level.
        /// </summary>
        public ExperienceTableMap()
        {
            Table("ExperienceTable");
            Id(x => x.Id);
            Map(u => u.ExperienceType);
            Map(u => u.Level);
            Map(u => u.TotalExperience);
        }
    }
}
