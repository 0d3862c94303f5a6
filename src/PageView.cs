/*
 * Builds a horizontally paged board picker inside a ScrollRect. Start first calls SetInfo, which
 * creates one page per ten boards from GameDataManager.boardArray. Each page is filled with
 * BoardItemUI items whose state comes from unlock level, purchase and selection, and the first
 * page toggle is cloned so there is one toggle per page. Start then records each page's normalized
 * scroll position in posList. When a drag ends, the release point is pushed further by
 * sensitivity, clamped, and snapped to the nearest page, and Update eases the view there.
 * OnPageChanged fires only when the page index actually changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using MiveVex;
using MoreMountains.Tools;

public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened PageView.
    /// </summary>
    public static PageView instance;

    ScrollRect rect;
    /// <summary>
    /// Holds one normalized horizontal position per page, indexed by page number.
    /// </summary>
    List<float> posList = new List<float>();
    private float targethorizontal = 0;
    bool isDrag = false;
    /// <summary>
    /// Starts at -1 so that the first SetPageIndex call with any valid page raises OnPageChanged.
    /// </summary>
    private int currentPageIndex = -1;
    public Action<int> OnPageChanged;
    public RectTransform content;
    public float sensitivity;
    float startTime = 0;
    float startDragHorizontal;
    /// <summary>
    /// Update animates only while this is false and no drag is in progress.
    /// </summary>
    private bool stopMove = true;
    public float smooting = 4;
    public Transform toggleList;

    public GameObject page;
    public GameObject boardItem;


    /// <summary>
    /// Items are added in board-array order, so item i corresponds to boardArray[i]; UpdateStatus
    /// relies on that pairing.
    /// </summary>
    public List<GameObject> boardItemArr;

    private void Awake()
    {
        instance = this;
        boardItemArr = new List<GameObject>();
    }
    public void SetInfo()
    {
        BoardData[] boardDataArr = GameDataManager.Instance.boardArray;
        int num = boardDataArr.Length;
        int count = 0;

        // Pages of ten, the last one partly filled: 31 boards give 4 pages.
        int numb = (num + 9) / 10;

        for (int i = 0; i < numb; i++)
        {
            GameObject pageObj = Instantiate(page);
            pageObj.transform.SetParent(content);
            pageObj.transform.localScale = Vector3.one;
            pageObj.transform.localPosition = Vector3.zero;

            for (int j = 0; j < 10; j++)
            {
                // Item creation stops after the last board.
                if (i * 10 + j >= num)
                    break;
                GameObject obj = Instantiate(boardItem);
                obj.transform.SetParent(pageObj.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                BoardItemUI item = obj.GetComponent<BoardItemUI>();
                item.SetBoardImage(i * 10 + j, boardDataArr[i * 10 + j].GetSmaillSprite());
                // State priority is: Locked when unlockLevel exceeds optionalMaxLevel + 1, then
                // UnPurchase, then Used for the selected board, else Equip. For example, with
                // optionalMaxLevel 4, a board with unlockLevel 6 is locked and one with
                // unlockLevel 5 is not.
                if (GameDataManager.Instance.userData.optionalMaxLevel + 1 < boardDataArr[i * 10 + j].unlockLevel)
                {
                    item.ChangeState(BoardState.Locked);
                }
                else if (!boardDataArr[i * 10 + j].isBuy)
                {
                    // The IndexOf check adds each unpurchased board ID to unLockBoards only once,
                    // however often SetInfo runs.
                    if(GameDataManager.Instance.userData.unLockBoards.IndexOf(boardDataArr[i * 10 + j].ID) == -1)
                    {
                        GameDataManager.Instance.userData.unLockBoards.Add(boardDataArr[i * 10 + j].ID);
                    }
                    item.ChangeState(BoardState.UnPurchase);
                }
                else if (GameDataManager.Instance.userData.selectedBoardIndex == boardDataArr[i * 10 + j].ID)
                {
                    item.ChangeState(BoardState.Used);
                }
                else
                {
                    item.ChangeState(BoardState.Equip);
                }
                boardItemArr.Add(obj);
                count++;
                if (count > num)
                    return;
            }
        }
        // toggleList starts with one template toggle, so cloning numb - 1 more gives one per page;
        // 4 pages need 3 clones.
        for (int i = 0; i < numb - 1; i++)
        {
            GameObject toggle = Instantiate(toggleList.GetChild(0).gameObject);
            toggle.transform.SetParent(toggleList);
            toggle.transform.localScale = Vector3.one;
            toggle.transform.localPosition = Vector3.zero;
            toggle.GetComponent<Toggle>().isOn = false;
        }
    }
    /// <summary>
    /// Each page position is the viewport width times the page index, divided by the scrollable
    /// width. For example, a 800-wide viewport over 3200-wide content gives 0, 0.333, 0.667 and 1.
    /// </summary>
    void Start()
    {
        SetInfo();

        rect = transform.GetComponent<ScrollRect>();
        RectTransform rectTransform = this.GetComponent<RectTransform>();
        float num = content.transform.childCount;
        float width = rectTransform.rect.width;
        float num2 = content.rect.width - rectTransform.rect.width;

        for (int i = 0; i < rect.content.transform.childCount; i++)
        {
            posList.Add(rectTransform.rect.width * (float)i / num2);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // t grows with elapsed time. With smooting 4 it reaches 1 after 0.25 s, and at that point
        // the lerp lands exactly on the target and the animation stops.
        if (!isDrag && !stopMove)
        {
            startTime += Time.deltaTime;
            float t = startTime * smooting;
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, t);
            if (t >= 1)
                stopMove = true;
        }
    }
    /// <summary>
    /// Shows the selection mark only on the item whose ID matches and equips that board if it is
    /// bought. It then recomputes every item's state with the same rules as SetInfo, so the new
    /// selection shows as Used.
    /// </summary>
    public void UpdateStatus(int BoardID)
    {
        for (int i = 0; i < boardItemArr.Count; i++)
        {
            if (boardItemArr[i].GetComponent<BoardItemUI>().ID == BoardID)
            {
                boardItemArr[i].GetComponent<BoardItemUI>().selectObj.SetActive(true);
                if (boardItemArr[i].GetComponent<BoardItemUI>().boardData.isBuy)
                    GameDataManager.Instance.EquipBoard(BoardID);
            }
            else
                boardItemArr[i].GetComponent<BoardItemUI>().selectObj.SetActive(false);
        }
        for (int i = 0; i < boardItemArr.Count; i++)
        {
            if (GameDataManager.Instance.userData.optionalMaxLevel + 1 < GameDataManager.Instance.boardArray[i].unlockLevel)
            {
                boardItemArr[i].GetComponent<BoardItemUI>().ChangeState(BoardState.Locked);
            }
            else if (!GameDataManager.Instance.boardArray[i].isBuy)
            {
                boardItemArr[i].GetComponent<BoardItemUI>().ChangeState(BoardState.UnPurchase);
            }
            else if (GameDataManager.Instance.userData.selectedBoardIndex == GameDataManager.Instance.boardArray[i].ID)
            {
                boardItemArr[i].GetComponent<BoardItemUI>().ChangeState(BoardState.Used);
            }
            else
            {
                boardItemArr[i].GetComponent<BoardItemUI>().ChangeState(BoardState.Equip);
            }
        }
    }
    /// <summary>
    /// Out-of-range indices are ignored. A valid index jumps instantly, without the eased
    /// animation.
    /// </summary>
    public void pageTo(int index)
    {
        if (index >= 0 && index < posList.Count)
        {
            rect.horizontalNormalizedPosition = posList[index];
            SetPageIndex(index);
            GetIndex(index);
        }
    }

    private void SetPageIndex(int index)
    {
        if (currentPageIndex != index)
        {
            currentPageIndex = index;

            if (OnPageChanged != null)
            {
                OnPageChanged(index);
            }
        }
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        startDragHorizontal = rect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// For example, a drag starting at 0.2 and released at 0.3 with sensitivity 2 gives 0.3 + 0.1 ×
    /// 2 = 0.5. That value is clamped to 0..1 and snapped to the nearest page, and the eased scroll
    /// restarts from time zero.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        float posX = rect.horizontalNormalizedPosition;
        posX += ((posX - startDragHorizontal) * sensitivity);
        posX = posX < 1 ? posX : 1;
        posX = posX > 0 ? posX : 0;

        int index = 0;
        // Linear search for the closest page. Because the comparison is strict, a tie keeps the
        // lower index.
        float offset = Mathf.Abs(posList[index] - posX);
        for (int i = 1; i < posList.Count; i++)
        {
            float tempOffset = Mathf.Abs(posList[i] - posX);
            if (tempOffset < offset)
            {
                index = i;
                offset = tempOffset;
            }
        }
        SetPageIndex(index);
        GetIndex(index);
        targethorizontal = posList[index];
        isDrag = false;
        startTime = 0;
        stopMove = false;
    }
    /// <summary>
    /// Toggles are matched to pages by child index, so only the toggle at the page index stays on.
    /// </summary>
    public void GetIndex(int index)
    {
        for (int i = 0; i < toggleList.childCount; i++)
        {
            if (i == index)
            {
                toggleList.GetChild(index).GetComponent<Toggle>().isOn = true;
            }
            else
            {
                toggleList.GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        }
    }
}
