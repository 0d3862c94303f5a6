/*
 * Upgrade popup for one stat of a board. SetModelInfo shows the spinning board preview, and
 * SetAbilityType then chooses power or defense and shows that stat's price. A coin payment buys
 * one level and a finished rewarded ad gives three. Each level goes through Upgrade, which raises
 * the stat, clears its click count and refreshes the board shop entry and the main UI.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BoardUpgradePopup : BasePopup
{
    public GameObject UIBoard;
    public Transform BoardParent;
    float Speed = 10;
    private BoardData boardData;
    private bool isObj = false;
    private BoardData.BoardAbilityType abilityType;
    public override void Start()
    {
        base.Start();
    }

    public override void VideoFinish()
    {
        base.VideoFinish();
        // Three Upgrade calls mean three refreshes of the shop and main UI before the popup
        // closes.
        for (int i = 0; i < 3; i++)
        {
            Upgrade();
        }
        CloseHandler();
    }

    /// <summary>
    /// Must run after SetModelInfo because it reads boardData; called earlier, boardData is null
    /// and this throws.
    /// </summary>
    public void SetAbilityType(BoardData.BoardAbilityType _abilityType)
    {
        abilityType = _abilityType;
        // Replaces the price text that the base SetModelInfo wrote from _coin.
        if (abilityType == BoardData.BoardAbilityType.Power)
        {
            CoinText.text = boardData.power.price.ToString();
        }
        else if (abilityType == BoardData.BoardAbilityType.Defense)
        {
            CoinText.text = boardData.defense.price.ToString();
        }
    }

    public override void SetModelInfo(object _data, string _coin, CoinType _coinType)
    {
        base.SetModelInfo(_data, _coin, _coinType);
        boardData = _data as BoardData;
        GameObject obj = Instantiate(Resources.Load<GameObject>(boardData.prefabPath), BoardParent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(2, 2, 2);
        isObj = true;
    }

    public override void CoinClickHandler()
    {
        // Coins pay for one level at the price of the chosen stat; short of it, nothing happens.
        string price = abilityType == BoardData.BoardAbilityType.Power ? boardData.power.price : boardData.defense.price;
        // The check uses the chosen stat's own price, not the _coin value that set the button's
        // gray state.
        if (!Singleton<GameDataManager>.Instance.LargerOrEqualsThan(price))
            return;
        base.CoinClickHandler();
        Singleton<GameDataManager>.Instance.ReduceCoin(price);
        Upgrade();
        CloseHandler();
    }

    public void Upgrade()
    {
        if (abilityType == BoardData.BoardAbilityType.Power)
        {
            // AddLevel takes 0 for power and 1 for defense. A type that is neither only refreshes
            // the UI.
            boardData.AddLevel(0);
            boardData.power.ClearClickCount();
        }
        else if (abilityType == BoardData.BoardAbilityType.Defense)
        {
            boardData.AddLevel(1);
            boardData.defense.ClearClickCount();
        }
        BoardShop.instance.RefreshUI(boardData.index);
        Singleton<MainUIController>.Instance.mainUIManager.UpdateInfo();
    }

    public override void Update()
    {
        base.Update();
        if (isObj)
        {
            var angles = BoardParent.localEulerAngles;
            var temp = angles.y + Speed * Time.deltaTime;
            BoardParent.localEulerAngles = new Vector3(angles.x, temp, angles.z);
        }
    }

    public override void CloseHandler()
    {
        base.CloseHandler();
    }
}
