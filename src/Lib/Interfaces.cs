namespace PokeCrafter.Lib
{
    /// <summary>
    /// Separate from IGenData; the two share only a string Generation.
    /// </summary>
    public interface ISaveData
    {
        string Generation { get; }
    }

    /// <summary>
    /// One 4 KiB block of a save file, as it is written back.
    /// </summary>
    public interface IBlockData
    {
        byte[] GetFinalData();
    }

    public interface IGenData
    {
        string Generation { get; }
    }
}
