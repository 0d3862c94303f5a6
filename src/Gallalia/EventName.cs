namespace Gallalia
{
    public static class EventName
    {
        /// <summary>A board was given full level; also the PlayerPrefs key of that board's saved data.</summary>
        public const string FULL_LEVEL_BOARD = "full_level_board";
    }
}
