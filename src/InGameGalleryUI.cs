/*
 * Shows a panel over the game that reveals which pieces of a gallery image are collected and
 * highlights the piece just obtained. Awake uses GameDataManager when one exists and otherwise a
 * scene test data manager. Open hides the in-game UI screen, enables camera blur, sets the cover
 * of each piece and the reward text, and wires the back button. Close undoes the screen, blur and
 * panel changes. The back button's listeners are cleared on every Open, so callbacks from earlier
 * opens do not pile up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameGalleryUI : Singleton<InGameGalleryUI>
{
    public GameObject panel;
    public Image backgroundImage;
    public Image[] pieceImageCover;
    public Button BackBtn;

    public TextMeshProUGUI PieceCountText;

    public GameObject NotRewardGotPanel;
    public TextMeshProUGUI ImageReward;
    public GameObject RewardGotPanel;
    public TextMeshProUGUI ImageTitle, Author, Year;

    public Button RewardBtn;

    public DataManagerBase dataManager;

    // 관람 완료
    public GameObject Completed, NotCompleted;


    protected override void Awake()
    {
        if (Singleton<MiveVex.GameDataManager>.IsExist())
        {
            dataManager = Singleton<MiveVex.GameDataManager>.Instance;
        }
        else
        {
            dataManager = Singleton<SceneTestGameDataManager>.Instance;
        }

        base.Awake();
     }


    void Close()
    {
        GUIManager.Instance.InGameUIScreen.SetActive(true);
        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = false;
        panel.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        BackBtn.onClick.RemoveAllListeners();
    }


    public void Open(GalleryImage parentImage, GalleryImagePiece piece, Action backBtnCallback = null)
    {

        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + parentImage.imagePath);

        // 조각은 collectd 구분 없이 또 보여줘야 함...
        int pieceIndex = 0;
        int count = 0;
        // pieceList order maps one-to-one onto pieceImageCover indices, so the array needs a cover
        // for every piece. Collected pieces get a transparent cover and uncollected ones an opaque
        // black cover.
        foreach (var galleryPiece in parentImage.pieceList)
        {
            if (galleryPiece.isCollected) // 수집됨
            {
                pieceImageCover[pieceIndex].color = new Color(0, 0, 0, 0);
                // The matching collected piece is drawn last and set to black. RemoveColor then
                // clears it about 1.1 seconds later, so the reveal appears as a delayed uncover.
                if (piece.pieceID == galleryPiece.pieceID)//현재 방금.획득한것에 가린걸 색깔로 표시한다.
                {
                    pieceImageCover[pieceIndex].transform.SetAsLastSibling();
                    var currentCoverImage = pieceImageCover[pieceIndex];
                    currentCoverImage.color = new Color(0, 0, 0, 1);

                    StartCoroutine(RemoveColor(currentCoverImage));
                }
                count++;
            }
            else // 수집 전
            {
                pieceImageCover[pieceIndex].color = new Color(0, 0, 0, 1);
            }

            // The matching cover's first child is shown and its Animator gets "Play" whether or
            // not the piece is collected. Every other cover hides that child.
            if (piece.pieceID == galleryPiece.pieceID)
            {
                pieceImageCover[pieceIndex].transform.GetChild(0).gameObject.SetActive(true);
                pieceImageCover[pieceIndex].transform.GetComponentInChildren<Animator>().SetTrigger("Play");
            }
            else
            {
                pieceImageCover[pieceIndex].transform.GetChild(0).gameObject.SetActive(false);
            }
            
            pieceIndex++;

           
            
        }

        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;

        string sprite = "";
        // Coin rewards use sprite 5 of the text's sprite asset and any other type uses sprite 6.
        // For example, 100 coins gives "<sprite=5>100".
        if (parentImage.rewardType == GalleryImage.RewardType.Coin)
            sprite += "<sprite=5>";
        else
            sprite += "<sprite=6>";
        ImageReward.text = sprite + parentImage.rewardAmount;


        NotCompleted.SetActive(true);
        Completed.SetActive(false);

        NotRewardGotPanel.SetActive(true);
        RewardGotPanel.SetActive(false);

        BackBtn.onClick.RemoveAllListeners();
        BackBtn.onClick.AddListener(() =>
        {
            Close();

            if (backBtnCallback != null)
                backBtnCallback();
        });

        GUIManager.Instance.InGameUIScreen.SetActive(false);

        panel.gameObject.SetActive(true);
    }

    IEnumerator RemoveColor(Image pieceImage)
    {
        // The delay is measured with realtimeSinceStartup, so a zero Time.timeScale does not
        // stretch it. After 1.1 seconds the cover turns clear and the piece sound plays once at
        // its position.
        var startTime = Time.realtimeSinceStartup;
        while (true)
        {
            if (startTime + 1.1f < Time.realtimeSinceStartup)
            {
                pieceImage.color = new Color(0, 0, 0, 0);
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.GalleryPiece, pieceImage.transform.position);
                break;
            }
            yield return null;
        }
    }
}
