namespace PokeCrafter.Lib.Gen_3
{
    /// <summary>
    /// How many bytes of each section's data its checksum covers.
    /// </summary>
    public static class SectionIdTable
    {
        public static int GetContents(SectionType section)
        {
            switch (section)
            {
                case SectionType.TRAINER_INFO:
                    return 3884;
                case SectionType.RIVAL_INFO:
                    return 3848;
                case SectionType.PC_BUFFER_I:
                    return 2000;
                default:
                    return 3968;
            }
        }
    }
}
