namespace MiveVex.Pool
{
    /// <summary>
    /// Difficulty of a map section; saved in SRunnerMapAsset data and part of pooled object names,
    /// so the order is fixed (SUPER_EASY = 0 is the starting difficulty).
    /// </summary>
    public enum SRunMapDifficulty
    {
        SUPER_EASY, EASY, NORMAL, HARD, HARDCORE, INFINITY_AFTER_HARDCORE
    }
}
