/*
 * Maps ImageData to the Images table, keyed by Id, with Data and Description columns.
 */
using FluentNHibernate.Mapping;

namespace PokeCrafter.Domain.Map
{
    public class ImageDataMap : ClassMap<ImageData>
    {
        public ImageDataMap()
        {
            Table("Images");
            Id(u => u.Id);
            Map(u => u.Data);
            Map(u => u.Description);
        }
    }
}
