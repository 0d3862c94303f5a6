/*
 * Holds fixed string constants, grouped as data-block names, currency names and Q_-prefixed names,
 * so other code can share one spelling of each key instead of repeating literals.
 */
namespace MiveVex
{
    public class PrefsKey
    {
        public const string FLIP_PLAYER_ID = "player_id";
        public const string FLIP_CHAPTER_DATA = "flip_chapter_data";
        public const string FLIP_CHAPTER_LEVEL_DATA = "flip_chapter_level_data";
        public const string FLIP_BOARD_DATA = "flip_board_data";
        public const string FLIP_CHARACTER_DATA = "flip_character_data";
        public const string FLIP_PLAYER_DATA = "flip_player_data";
        public const string FLIP_ADBOX_DATA = "flip_adbox_data";
        public const string FLIP_GOLBAL_DATA = "flip_global_data";
        public const string INFINITYMODE_CHAPTER_LEVEL = "InfinityMode_Chapter_Level";
        
        /// <summary>
        /// Const values are copied into each caller when it compiles, so any assembly that
        /// references them has to be rebuilt after a value changes.
        /// </summary>
        public const string FLIP_COIN = "flip_coin";
        public const string FLIP_LARGET_COIN = "flip_larget_coin";
        public const string FLIP_JEWEL = "flip_jewel";

        public const string TURNTABLE_REWARD_MULTIPLE = "Q_TurntableRewardMultiple"; 
        public const string TURNTABLE_REWARD_COUNT_DOWN = "Q_TurntableRewardCountDown";
        public const string FREE_COINS_LUCK_DRAW = "Q_FreeCoinsLuckDraw";
        public const string QUIT_GAME = "Q_QuitGame";
    }
}
