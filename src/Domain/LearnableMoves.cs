/*
 * A row linking a species to a move it can learn in one version group.
 */
namespace PokeCrafter.Domain
{
    public class LearnableMoves
    {
        public virtual int Id { get; set; }
        public virtual int PokemonId { get; set; }
        public virtual int VersionGroupId { get; set; }
        public virtual int MoveId { get; set; }

        public LearnableMoves()
        {
        }
    }
}
