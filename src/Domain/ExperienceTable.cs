/*
 * An NHibernate entity, mapped by ExperienceTableMap, giving the total experience at one level of
 * one growth type.
 */
namespace PokeCrafter.Domain
{
    public class ExperienceTable
    {
        public virtual int Id { get; set; }
        public virtual int ExperienceType { get; set; }
        public virtual int Level { get; set; }
        public virtual int TotalExperience { get; set; }

        public ExperienceTable()
        {
        }
    }
}
