/*
 * A catalogue item row loaded into SaveEditorViewModel.ItemsListCache. Its members are virtual so
 * NHibernate can proxy the entity.
 */
namespace PokeCrafter.Domain
{
    public class Gen3Item
    {
        public virtual int Item_Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Pocket { get; set; }
        public virtual string Exclusive { get; set; }
        public virtual ImageData Image { get; set; }

        public Gen3Item()
        {
        }
    }
}
