/*
 * A catalogue species row, cached in PokemonListCache and fetched by PokemonData.RecalculateStats
 * with the record's Species value as key. Its six base stats feed that method's formula, where a
 * base HP of 1 fixes max HP at 1.
 */
namespace PokeCrafter.Domain
{
    public class Gen3Pokemon
    {
        public virtual int Pokemon_Id { get; set; }
        public virtual int Dex_Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Type1 { get; set; }
        public virtual string Type2 { get; set; }
        public virtual string Ability1 { get; set; }
        public virtual string Ability2 { get; set; }
        public virtual int ExperienceType { get; set; }
        public virtual int HP { get; set; }
        public virtual int Attack { get; set; }
        public virtual int Defense { get; set; }
        public virtual int SpAttack { get; set; }
        public virtual int SpDefense { get; set; }
        public virtual int Speed { get; set; }
        public virtual byte GenderRatioByte { get; set; }
        public virtual ImageData Icon { get; set; }
        public virtual ImageData Image { get; set; }
        public virtual ImageData ShinyImage { get; set; }

        public Gen3Pokemon()
        {
        }
    }
}
