// Plain enums of the game's global namespace. Those saved as numbers (BoardState, BuyType, ItemType)
// keep their order.

/// <summary>Shop state of a board; saved as a number in BoardData.boardState.</summary>
public enum BoardState
{
    Locked, UnPurchase, Used, Equip
}

/// <summary>Currency of a chapter's price; saved as a number in Chapter.buyType.</summary>
public enum BuyType
{
    COIN = 0, JEWEL = 1
}

/// <summary>Currency a purchase popup or button asks for.</summary>
public enum CoinType
{
    Coin, Jewel
}

/// <summary>Easing curve of an EaseRotation; each value names the garvirel.Ease function it uses.</summary>
public enum EaseType
{
    Linear,
    EaseInQuad, EaseOutQuad, EaseInOutQuad,
    EaseInCubic, EaseOutCubic, EaseInOutCubic,
    EaseInQuart, EaseOutQuart, EaseInOutQuart,
    EaseInQuint, EaseOutQuint, EaseInOutQuint,
    EaseInSine, EaseOutSine, EaseInOutSine,
    EaseInExpo, EaseOutExpo, EaseInOutExpo,
    EaseInCirc, EaseOutCirc, EaseInOutCirc,
    EaseInBounce, EaseOutBounce, EaseInOutBounce,
    EaseInElastic, EaseOutElastic, EaseInOutElastic
}

/// <summary>State of the guide panel; SetActive resets it to Null.</summary>
public enum GuideStatus
{
    Null
}

/// <summary>Kind of the guide on screen; Null (0) when none is.</summary>
public enum GuideType
{
    Null = 0, ForceGuide, WeakGuide
}

/// <summary>
/// Kind of a pickup. None (0) is no kind: ItemComponent treats an item of value 0 as one whose
/// contents were already drawn and switches it off.
/// </summary>
public enum ItemType
{
    None = 0,
    Bronze, Silver, Gold, Paint, DirectPaint, Magnet, Health, Fly, Rocket, Artifact, Camera,
    AdBox5Min, AdBox30Min, AdBox120Min, AdBox360Min
}

/// <summary>Coin effect kinds; the value is the CoinEffectPooler pool index (bronze, silver, gold).</summary>
public enum ObjectType
{
    COIN_1 = 0, COIN_2 = 1, COIN_3 = 2
}

/// <summary>Main-menu purchase popups, keyed by MainUIPopupManager; Null (0) is no popup.</summary>
public enum PopupType
{
    Null = 0, CharacterUnluck, BoardUnlock, BoardUpgrade, ADBalloon
}
