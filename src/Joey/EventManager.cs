namespace Joey
{
    /// <summary>The same event bus as Gallalia.EventManager: one listener table for both names.</summary>
    public static class EventManager
    {
        public static Gallalia.EventManager Instance => Gallalia.EventManager.Instance;
    }

    public static class EventName
    {
        public const string FULL_LEVEL_BOARD = Gallalia.EventName.FULL_LEVEL_BOARD;
    }
}
