namespace MiveVex.Achievement
{
    /// <summary>
    /// The game event a mission counts; saved as a number in SnowRunAchievement.eventType (the
    /// achievement lists), so the order is fixed.
    /// </summary>
    public enum AchievementGameEventType
    {
        UseAccelPanel, UseJumpPanel, RunForSeconds, GetALotOfCoin, GetArtifact, GetBronzeCoin, GetSilverCoin,
        GetGoldCoin, GetMagnet, GetColorPaint, GetHeart, Gliding, Fever, CompleteCombo, JumpGetCoin,
        BreakColor, BreakColor1, BreakColor2, BreakColor3, BreakColor4,
        JumpBreakColor1, JumpBreakColor2, JumpBreakColor3, JumpBreakColor4,
        // The name ColorPlayerComp tests for the first colour: the same mission as BreakColor1.
        RightBreakColor1 = BreakColor1
    }

    /// <summary>Whether a mission's progress restarts at 0 after each run (Value) or carries over.</summary>
    public enum AchievementIncreaseType
    {
        Value, Cumulative
    }

    /// <summary>Whether a mission adds up the event amounts (Progression) or takes the latest one.</summary>
    public enum AchievementType
    {
        Progression, Latest
    }

    /// <summary>How an achievement event changes progress: add its amount or set progress to it.</summary>
    public enum AchievementTypes
    {
        AddProgress, SetProgress
    }

    /// <summary>What completing a mission pays.</summary>
    public enum RewardType
    {
        CoinOnly, JewelOnly
    }
}
