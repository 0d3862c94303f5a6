/*
 * Shows one board entry in the board shop list. SetBoardImage binds the entry to a BoardData from
 * GameDataManager.boardArray and shows its sprite. ChangeState then stores a BoardState in that
 * data, picks the status sprite and label, saves board data, and shows the full-level offer on the
 * board matching userData.fullLevelBoardIndex. Clicking the entry selects it in PageView and
 * BoardShop once its unlock level is reached, and the offer button grants the full-level board for
 * a rewarded ad.
 */
using MiveVex;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using Gallalia;


public class BoardItemUI : MonoBehaviour
{
    public int ID;
    public Image boardImage;
    public GameObject fullFreeImage;
    public GameObject stateObj;
    public GameObject selectObj;
    public Sprite[] statusSprites;
    public BoardData boardData;

    public GameObject luckObj;
    public GameObject boardsOverlay;
    public GameObject unlockImg_2;

    void Awake()
    {
        selectObj.SetActive(false);
        fullFreeImage.SetActive(false);
    }
    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
        fullFreeImage.GetComponent<Button>().onClick.AddListener(FullLevelBoardHandler);
    }

    private void FullLevelBoardHandler()
    {
        
        // Only one full-level board can be granted; once GameDataManager holds one, the offer does
        // nothing.
        if(Singleton<GameDataManager>.Instance.fullLevelBoard != null)
            return;

        Singleton<AdManager>.Instance.ShowRewardedAds("FullLevelBoardHandler", result =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    fullFreeImage.SetActive(false);
                    // After the ad the offer is hidden, the board is recorded, its shop view is
                    // refreshed and the main-screen icon is hidden through an event.
                    Singleton<GameDataManager>.Instance.SetFullLevelBoard(boardData.index);
                    BoardShop.instance.RefreshUI(boardData.index);
                    EventManager.Instance.DispatchEvent("Hide_MainBoardBtn_Icon", false);
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }
        }, false);
    }

    public void OnClick()
    {
        // A board is selectable when unlockLevel is at most optionalMaxLevel + 1. With
        // optionalMaxLevel 4, unlockLevel 5 passes and unlockLevel 6 returns early.
        if (Singleton<GameDataManager>.Instance.userData.optionalMaxLevel + 1 < boardData.unlockLevel)
        {
            return;
        }
        unlockImg_2.SetActive(false);
        PageView.instance.UpdateStatus(ID);
        BoardShop.instance.SetCurrentIndex(ID, false);
    }

    public void SetBoardImage(int boardIndex, Sprite image)
    {
        boardData = Singleton<GameDataManager>.Instance.boardArray[boardIndex];
        // ID comes from the board data rather than from boardIndex, and OnClick selects by this
        // ID.
        ID = boardData.ID;
        boardImage.sprite = image;
    }

    public void ChangeState(BoardState boardState)
    {
        boardData.boardState = boardState;

        boardImage.gameObject.SetActive(true);
        var tempText = "";
        int tempIndex = 0;
        // statusSprites needs at least four entries: Used uses 0, UnPurchase and unknown states
        // use 1, Locked uses 2 and Equip uses 3. The default case leaves luckObj and isUnLuck as
        // they were.
        switch (boardState)
        {
            case BoardState.Locked:
                tempIndex = 2;
                boardImage.gameObject.SetActive(false);

                tempText = boardData.unlockLevel + "关解锁";
                luckObj.SetActive(true);
                boardData.isUnLuck = false;
                break;
            case BoardState.UnPurchase:
                tempIndex = 1;
                tempText = "未购买";
                luckObj.SetActive(false);
                boardData.isUnLuck = true;
                break;
            case BoardState.Used:
                tempIndex = 0;
                tempText = "当前使用";
                luckObj.SetActive(false);
                boardData.isUnLuck = true;
                break;
            case BoardState.Equip:
                tempIndex = 3;
                luckObj.SetActive(false);
                tempText = "";
                boardData.isUnLuck = true;
                break;
            default:
                tempIndex = 1;
                tempText = "";
                break;
        }
        stateObj.GetComponent<Image>().sprite = statusSprites[tempIndex];
        stateObj.GetComponentInChildren<Text>().text = tempText;
        
        // Board data is saved on each call, since boardState and isUnLuck may have changed above.
        Singleton<DataManager>.Instance.SaveBoardData();

        // Locked boards never show the full-level offer, even when they are the offered board.
        if(boardState != BoardState.Locked && boardData.index == Singleton<GameDataManager>.Instance.userData.fullLevelBoardIndex)
        {
            fullFreeImage.gameObject.SetActive(true);
        }
        else
        {
            fullFreeImage.gameObject.SetActive(false);
        }
    }
}
