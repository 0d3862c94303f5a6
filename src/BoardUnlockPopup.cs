/*
 * Purchase popup for a locked board. SetModelInfo shows a spinning preview of the board's prefab
 * along with its defense and power values. Paying coins or finishing the rewarded ad both lead to
 * Buy. Buy marks the board bought and in use, equips it, saves board and user data, refreshes the
 * main UI and closes the popup.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BoardUnlockPopup : BasePopup
{
    public Text defenseText;
    public Text hpText;

    public GameObject UIBoard;
    public Transform BoardParent;

    float Speed = 10;
    private BoardData boardData;
    private bool isObj = false;

    public override void Start()
    {
        base.Start();
    }

    public override void VideoFinish()
    {
        base.VideoFinish();
        Buy();
    }

    public override void SetModelInfo(object _data, string _coin, CoinType _coinType)
    {
        base.SetModelInfo(_data, _coin, _coinType);
        boardData = _data as BoardData;
        // The prefab is loaded from Resources by path and parented to BoardParent, which Update
        // rotates. A path that loads nothing makes Instantiate throw.
        GameObject obj = Instantiate(Resources.Load<GameObject>(boardData.prefabPath), BoardParent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(2, 2, 2);
        defenseText.text = boardData.defense.value.ToString();
        hpText.text = boardData.power.value.ToString();
        isObj = true;
    }

    public override void CoinClickHandler()
    {
        base.CoinClickHandler();
        // The base handler runs first, saving user data and disabling the button. The coin
        // deduction is then saved again in Buy.
        Singleton<GameDataManager>.Instance.ReduceCoin(boardData.price);
        Buy();
    }

    public void Buy()
    {
        boardData.isUnLuck = true;
        boardData.isBuy = true;
        boardData.boardState = BoardState.Used;
        Singleton<GameDataManager>.Instance.EquipBoard(boardData.index);
        Singleton<DataManager>.Instance.SaveBoardData();
        Singleton<DataManager>.Instance.SaveUserData();
        Singleton<MainUIController>.Instance.mainUIManager.UpdateInfo();
        CloseHandler();
    }

    public override void Update()
    {
        base.Update();

        if (isObj)
        {
            var angles = BoardParent.localEulerAngles;
            // Speed is in degrees per second: at 10 and 60 frames per second, the y angle grows
            // about 0.17 degrees a frame.
            var temp = angles.y + Speed * Time.deltaTime;
            BoardParent.localEulerAngles = new Vector3(angles.x, temp, angles.z);
        }
    }

    public override void CloseHandler()
    {
        base.CloseHandler();
    }
}
