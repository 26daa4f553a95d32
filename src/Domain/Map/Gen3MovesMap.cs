/*
 * Maps the Gen3Moves entity to the Gen3_Moves table, keyed by Move_Id, with each listed property
 * stored in a column of the same name.
 */
using System;
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class Gen3MovesMap : ClassMap<Gen3Moves>
    {
        public Gen3MovesMap()
        {
            Table("Gen3_Moves");
            Id(x => x.Move_Id);
            Map(u => u.Name);
            Map(u => u.Type);
            Map(u => u.Contest);
            Map(u => u.PP);
            Map(u => u.Power);
            Map(u => u.Accuracy);
            Map(u => u.Gen);
        }
    }
}
