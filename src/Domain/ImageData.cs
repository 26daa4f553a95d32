/*
 * Image bytes with a description, referenced by Gen3Item.Image and by the three Gen3Pokemon
 * pictures.
 */
namespace PokeCrafter.Domain
{
    public class ImageData
    {
        public virtual int Id { get; set; }
        public virtual byte[] Data { get; set; }
        public virtual string Description { get; set; }

        public ImageData()
        {
        }
    }
}
