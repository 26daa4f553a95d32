/*
 * Maps LearnableMoves to its table; PokemonId, VersionGroupId and MoveId are plain columns, not
 * references, so no related entities load.
 */
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class LearnableMovesMap : ClassMap<LearnableMoves>
    {
        public LearnableMovesMap()
        {
            Table("LearnableMoves");
            Id(x => x.Id);
            Map(u => u.PokemonId);
            Map(u => u.VersionGroupId);
            Map(u => u.MoveId);
        }
    }
}
