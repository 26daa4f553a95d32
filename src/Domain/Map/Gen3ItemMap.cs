/*
 * Maps the Gen3Item entity to the Gen3_Items table for NHibernate, keyed by Item_Id.
 */
using System.Linq;
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class Gen3ItemMap : ClassMap<Gen3Item>
    {
        public Gen3ItemMap()
        {
            Table("Gen3_Items");
            Id(u => u.Item_Id);
            Map(u => u.Name);
            Map(u => u.Pocket);
            Map(u => u.Exclusive);
            // Image is loaded through the ImageId column, and Cascade.All carries an item's saves
            // and deletes on to its image.
            References(u => u.Image, "ImageId").Cascade.All();
        }
    }
}
