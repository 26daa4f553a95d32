using PokeCrafter.Lib;

namespace PokeCrafter.Lib
{
    /// <summary>
    /// Separate from IGenData; the two share only a string Generation.
    /// </summary>
    public interface ISaveData
    {
        string Generation { get; }
    }

    public interface IGenData
    {
        string Generation { get; }
    }
}
