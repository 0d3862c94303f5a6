/*
 * Main-menu board button that shows a 3D model of the selected board, a level-up marker and a
 * full-level marker. Update polls GameDataManager every frame. When selectedBoardIndex changes,
 * ChangeBoardData clears ModelContainer, instantiates the board prefab taken from BoardShop, poses
 * it and hands its renderers to ItemEffector and ModelViewer. The full-level marker is turned on
 * and off by the FULL_LEVEL_BOARD event and hidden while no full-level board is held. OpenBoard
 * opens the board shop at the selected index.
 */
using GameSparks.Core;
using MiveVex;
using MoreMountains.Tools;
using SimpleUI.ThreeD;
using UnityEngine;
using UnityEngine.UI;

public class MainBoardBtn : MonoBehaviour
{
    [Header("보드 샾에서 보드 프리팹을 가져온다")]
    public BoardShop BoardsOverlay;
    public UIItemEffector ItemEffector;

    [Header("버튼 오브젝트들")]
    public CanvasMeshElement ModelViewer;
    public Transform ModelContainer;

    public Image levelupImage;
    public GameObject fullLevelImg;

    private int lastSelectedIndex;

    public GameObject boardOverlay;
    public GameObject mainUIController;

    private void Awake()
    {
        // -1 matches no valid index, so the first Update with valid data builds the model.
        lastSelectedIndex = -1;
    }
    private void Start()
    {
        fullLevelImg.SetActive(false);
        // Registered in Start; the handler unboxes its parameter to bool, so the event must be
        // raised with a bool.
        Joey.EventManager.Instance.AddEventListener(Joey.EventName.FULL_LEVEL_BOARD, fullLevelBoard);
        Joey.EventManager.Instance.AddEventListener("Hide_MainBoardBtn_Icon", HideFullLevelImg);
    }

    private void HideFullLevelImg(object param)
    {
        
    }

    private void fullLevelBoard(object param)
    {
        bool full = (bool)param;
        if (fullLevelImg)
        {
            if (full)
                fullLevelImg.SetActive(true);
            else
                fullLevelImg.SetActive(false);
        }
            
    }

    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null)
        {
            // These early returns leave the whole Update, so the full-level and level-up markers
            // below are not refreshed in those frames.
            if (Singleton<GameDataManager>.Instance.boardArray == null)
                return;
            if (Singleton<GameDataManager>.Instance.boardArray.Length == 0)
                return;

            int selectedBoardIndex = Singleton<GameDataManager>.Instance.userData.selectedBoardIndex;
            if (selectedBoardIndex >= Singleton<GameDataManager>.Instance.boardArray.Length)
                return;

            if (lastSelectedIndex != selectedBoardIndex)
            {
                // Returning before lastSelectedIndex is updated means the model is built on a
                // later frame, once the shop's board items exist.
                if (BoardsOverlay.GetBoardItems() == null)
                    return;
                ChangeBoardData(Singleton<GameDataManager>.Instance.boardArray[selectedBoardIndex]);
            }
            lastSelectedIndex = selectedBoardIndex;
        }

        // This branch runs even when GameDataManager does not exist, so Instance is reached
        // without that check. The marker is hidden only while no full-level board is held.
        if (Singleton<GameDataManager>.Instance.fullLevelBoard == null)
        {
            fullLevelImg.SetActive(false);
        }

        // The level-up marker appears only when an upgrade is possible and it would raise HP or
        // defence.
        if (Singleton<GameDataManager>.Instance.CheckBoardUpgrade())
        {
            if (Singleton<GameDataManager>.Instance.DifferenceBoardHp() > 0 || Singleton<GameDataManager>.Instance.DifferenceBoardDef() > 0)
            {
                levelupImage.gameObject.SetActive(true);
            }
            else
                levelupImage.gameObject.SetActive(false);
        }
        else
        {
            levelupImage.gameObject.SetActive(false);
        }
    }

    private void ChangeBoardData(BoardData bd)
    {
        GameObject board = null;
        foreach (Transform child in ModelContainer)
        {
            Destroy(child.gameObject);
        }

        if (Singleton<GameDataManager>.Instance.boardArray == null)
            return;
        if (Singleton<GameDataManager>.Instance.boardArray.Length == 0)
            return;

        if (BoardsOverlay.GetBoardItems() == null)
            return;

        // The prefab is chosen by the board data's own index, not directly by selectedBoardIndex.
        board = Instantiate(BoardsOverlay.GetBoardObject(bd.index).gameObject, ModelContainer);

        board.transform.localEulerAngles = new Vector3(330, 270, 80);
        board.transform.localPosition = new Vector3(0, 0, 0);

        MeshRenderer[] renderers = board.GetComponentsInChildren<MeshRenderer>();

        ItemEffector.Rotator = board.transform;
        // Uses the first MeshRenderer of the new board as the effect target.
        ItemEffector.SetBoardRenderer(renderers[0]);

        ItemEffector.SetLock(false);
        // Scales using only the renderers of the new board, not those queued for Destroy this
        // frame.
        ModelViewer.rendererToScale = renderers;
        ModelViewer.ScaleRenderer();
    }
    public void OpenBoard()
    {
        boardOverlay.SetActive(true);
        boardOverlay.GetComponent<BoardShop>().SetCurrentIndex(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex);
        mainUIController.GetComponent<MainUITransition>().AnimationBoard_In();
    }
}
