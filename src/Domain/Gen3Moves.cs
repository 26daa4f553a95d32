/*
 * A catalogue move row cached in MovesListCache. Power and Accuracy are nullable, so a row may
 * leave either empty, and every member is virtual for NHibernate.
 */
namespace PokeCrafter.Domain
{
    public class Gen3Moves
    {
        public virtual int Move_Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Type { get; set; }
        public virtual string Contest { get; set; }
        public virtual int PP { get; set; }
        public virtual int? Power { get; set; }
        public virtual int? Accuracy { get; set; }
        public virtual int Gen { get; set; }

        public Gen3Moves()
        {
        }
    }
}
