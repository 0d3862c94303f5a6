/*
 * Shows one gallery image of one chapter with its collected pieces uncovered, and lets the player
 * claim the image's reward once every piece is collected. Init reads the chapter and image from
 * GameDataManager by chapterIndex and imageIndex. It sets the piece covers and the reward label,
 * then puts the panels and RewardBtn into one of three states: pieces missing, ready to claim, or
 * claimed. Claiming plays EffectObj and then GalleryCover, grants the reward, and calls Init again
 * when the cover effect ends, so the view is rebuilt from the data as it then stands.
 */
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using TMPro;
using DG.Tweening;
using GameSparks.Core;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using System;

public class MainGalleryUI : MonoBehaviour
{
    #region Chapter Image

    [Header("Chapter Image params")]
    public int chapterIndex;

    public int imageIndex;
    public Image backgroundImage;
    /// <summary>
    /// One cover per piece, in the same order as the image's pieceList; Init indexes this array by
    /// piece position, so it needs at least as many entries as the image has pieces.
    /// </summary>
    public Image[] pieceImageCover;

    public GameObject NotRewardGotPanel;
    public Button RewardBtn;
    public TextMeshProUGUI RewardText;

    public GameObject CompletePanel;

    public Button InfoBtn;

    public OpenEffect EffectObj;
    public OpenEffect GalleryCover;
    #endregion
    void Start()
    {
        RewardBtn.gameObject.SetActive(true);
    }

    public void Init()
    {

        // Init is called again after the reward animation, so old listeners are dropped first to
        // keep one claim handler and one Info handler.
        RewardBtn.onClick.RemoveAllListeners();
        InfoBtn.onClick.RemoveAllListeners();

        Chapter parentChapter = null;
        // The whole list is scanned without stopping, so if two chapters share the ID the last one
        // wins.
        for (int i = 0; i < GameDataManager.Instance.chapterData.chapterList.Count; i++)
        {
            if (GameDataManager.Instance.chapterData.chapterList[i].chapterID == chapterIndex)
            {
                parentChapter = GameDataManager.Instance.chapterData.chapterList[i];
            }
        }

        // When no chapter matches, or the chapter has no images, the view is left as it was and no
        // listeners are added, since both were cleared just above.
        if (parentChapter == null || parentChapter.galleryImageList.Count == 0) return;

        GalleryImage parentImage = parentChapter.galleryImageList[imageIndex];
        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + parentImage.imagePath);

        int pieceIndex = 0;
        int collectedCount = 0;
        foreach (GalleryImagePiece pieceImage in parentImage.pieceList)
        {
            //collected
            if (pieceImage.isCollected == true)
            {
                // A transparent cover lets the background sprite show under a collected piece; an
                // uncollected piece keeps a fully opaque cover.
                pieceImageCover[pieceIndex].color = new Color(1f, 1f, 1f, 0f);
                ++collectedCount;
            }
            //not collected
            else
            {
                pieceImageCover[pieceIndex].color = new Color(1f, 1f, 1f, 1f);
            }
            // The first child of every cover is hidden, whether or not its piece is collected.
            pieceImageCover[pieceIndex].transform.GetChild(0).gameObject.SetActive(false);
            ++pieceIndex;
        }

        string text = "";

        // Sprite 6 of the TMP sprite asset is the jewel, 5 the coin.
        if (parentImage.rewardType == GalleryImage.RewardType.Jewel)
        {
            text += "<sprite=6>";
        }
        else
        {
            text += "<sprite=5>";
        }

        // For example, a Jewel reward of 30 gives the label "<sprite=6>30".
        RewardText.text = text + parentImage.rewardAmount.ToString();
        
        // 컬렉트 현황 확인
        if (collectedCount != parentImage.pieceList.Count)
        {
            // 컬렉트 풀 안 되면 보상부분 기본으로
            NotRewardGotPanel.SetActive(false);
    
            // 완료 상태이면 내리기
            CompletePanel.SetActive(false);
    
            RewardBtn.gameObject.SetActive(true);
            // While pieces are missing the button stays visible but cannot be clicked.
            RewardBtn.interactable = false;
        }
        else if(parentImage.isRewardGot != true)
        // 컬렉트 되었는데 보상을 한 번도 안 받은 경우
        {
            NotRewardGotPanel.SetActive(true);
            CompletePanel.SetActive(false); // 완료 상태 전 단계에서는 CompletePanel 닫기
            
            RewardBtn.gameObject.SetActive(true);
            RewardBtn.interactable = true;
        
            // Added only in the ready-to-claim state; because Init clears RewardBtn's listeners
            // first, the re-run of Init after a claim does not stack handlers.
            RewardBtn.onClick.AddListener(()=>
            {
                EffectObj.Play(() =>
                {
                    GalleryCover.Play(() =>
                    {
                        // Runs when the cover effect finishes and rebuilds the whole view from the
                        // data as it is after the reward step below.
                        Init();
                    });
                    GalleryCover.gameObject.SetActive(true);
                    GalleryCover.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    
                    NotRewardGotPanel.SetActive(false);
                    CompletePanel.SetActive(true);

                    RewardBtn.gameObject.SetActive(false);

                    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.GalleryOpen, backgroundImage.transform.position);

                    if (parentImage.pieceList.Count == collectedCount)
                    {
                        // After the reward is added, the chapter's new-picture indicator stays on
                        // only while some image of that chapter is complete and still has
                        // isRewardGot false.
                        GameDataManager.Instance.AddImageCollectReward(chapterIndex, parentImage);
                        
                        bool isAnyRewardAvailable = false;
                        foreach (GalleryImage image in parentChapter.galleryImageList)
                        {
                            if (image.IsComplete() && !image.isRewardGot)
                            {
                                isAnyRewardAvailable = true;
                            }
                        }
                        // The indicator is looked up in StageObjects by chapterID, so that array
                        // must have an entry at that ID.
                        if (isAnyRewardAvailable) MainUIController.Instance.StageObjects[parentChapter.chapterID].NewPictureIndicator.SetActive(true);
                        else MainUIController.Instance.StageObjects[parentChapter.chapterID].NewPictureIndicator.SetActive(false);
                    }

                    // The image popup opens right after the claim, inside the EffectObj callback.
                    ImagePopupContainer.Instance.MainGalleryImagePopup.ShowImage(parentImage);
                });
            });
        }
        // 컬렉트 완료 상태(보상도 받은 상태)
        else
        {
            NotRewardGotPanel.SetActive(false);
            // RewardBtn is not touched in the claimed state, so after a claim it stays hidden as
            // set in the claim handler.
            CompletePanel.SetActive(true);
        }

        // 갤러리 사진 클릭했을 때 팝업
        InfoBtn.onClick.AddListener(()=>
        {
            
            // This listener is added in every state that gets past the early return, so the image
            // popup opens even while pieces are still missing.
            ImagePopupContainer.Instance.MainGalleryImagePopup.ShowImage(parentImage);

        });
    }
}
