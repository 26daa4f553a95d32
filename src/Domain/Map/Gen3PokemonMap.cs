/*
 * Maps Gen3Pokemon to the Gen3_Pokemon table keyed by Pokemon_Id, storing types, abilities and
 * base stats as plain columns and linking three image rows.
 */
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class Gen3PokemonMap : ClassMap<Gen3Pokemon>
    {
        public Gen3PokemonMap()
        {
            Table("Gen3_Pokemon");
            Id(x => x.Pokemon_Id);
            // Dex_Id is an ordinary column, separate from the key, and this mapping does not make
            // it unique.
            Map(u => u.Dex_Id);
            Map(u => u.Name);
            Map(u => u.Type1);
            Map(u => u.Type2);
            Map(u => u.Ability1);
            Map(u => u.Ability2);
            Map(u => u.ExperienceType);
            Map(u => u.HP);
            Map(u => u.Attack);
            Map(u => u.Defense);
            Map(u => u.SpAttack);
            Map(u => u.SpDefense);
            Map(u => u.Speed);
            Map(u => u.GenderRatioByte);
            // Icon, Image and ShinyImage each point at a separate row through their own foreign
            // key column, and Cascade.All carries saves and deletes on to them.
            References(u => u.Icon, "IconId").Cascade.All();
            References(u => u.Image, "ImageId").Cascade.All();
            References(u => u.ShinyImage, "ShinyImageId").Cascade.All();
        }
    }
}
