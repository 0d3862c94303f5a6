/*
 * Shows one chapter's stage model and its progress. SetChapterProgress slides a flag between two
 * local x positions by distance reached, shows which of three gallery pictures are complete,
 * counts collected pieces, and switches the new-picture, completion and reward markers.
 * SetPurchased resets the shared parts for each state. PurchaseAnim turns the model once, then
 * calls the two callbacks.
 */
using System.Collections;
using MiveVex;
using lnrgame;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class StageObject : MonoBehaviour
{
    public enum State
    {
        LOCKED,
        UNLOCKED,
        PURCHASED
    }

    /// <summary>
    /// Cached in Awake; PurchaseAnim rotates it.
    /// </summary>
    Transform StageTransform;
    private float RotationTime = 2f;
    public int id;
    public MeshRenderer[] fogObjectRenderer;
    public GameObject LockObject;
    public GameObject GalleryObject;
    public GameObject PlayObject;
    [Space]
    public GameObject ProgressCompleteParticle;
    public TextMeshPro ProgressText;
    public GameObject ProgressFlag;
    [Space]
    public GameObject Picture1;
    [Space]
    public GameObject Picture2;
    [Space]
    public GameObject Picture3;
    public TextMeshPro PictureProgressText;
    public GameObject NewPictureIndicator;

    [Header("Complete Reward Parent")]
    [Space]
    public GameObject CompleteRewardParent;
    public Transform RewardBoardSpawnPosition;

    /// <summary>
    /// The flag's local x at 0% and at 100% progress; values in between are interpolated linearly.
    /// </summary>
    private float percent100XPosition = -14.458f;
    private float percent0XPosition = -1.46f;
    [Header("Progress Text")]
    public TextMeshPro ProgressFlagText;
    public GameObject picIcon;

    private void Awake()
    {
        StageTransform = GetComponent<Transform>();      
    }

    private void Start()
    {
        NewPictureIndicator.SetActive(false);
        // When picIcon is not set in the inspector, a child named "icon" is looked up instead.
        if (picIcon == null)
        {
            picIcon = transform.Find("icon").gameObject;
        }
        picIcon.SetActive(false);
        ProgressText.gameObject.SetActive(false);
    }

    public Material[] GetFogMaterials()
    {
        Material[] materials = new Material[fogObjectRenderer.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            // Reading Renderer.material gives each renderer its own material instance, so changes
            // to the returned materials affect only these renderers.
            materials[i] = fogObjectRenderer[i].material;
        }
        return materials;
    }

    public void PlayPurchaseAnim(AnimFinishAction dele, AnimFinishIndicator dele2)
    {
    }

    /// <summary>
    /// A full 0–360 degree turn on y with EaseInOutSine over RotationTime. Afterwards the rotation
    /// is reset to zero and the flag's parent is put back to its fixed angle. Then finishAction
    /// runs, followed by finishIndicator with this stage's UI order index.
    /// </summary>
    private IEnumerator PurchaseAnim(AnimFinishAction finishAction, AnimFinishIndicator finishIndicator)
    {
        float t = 0f;
        bool isActivated = false;
        for (t = 0; t < RotationTime; t += Time.deltaTime)
        {
            float val = Ease.EaseInOutSine(t, 0, 360, RotationTime);
            StageTransform.localEulerAngles = new Vector3(0, val, 0);
            if(t>=RotationTime/2f && isActivated == false)
            {
                isActivated = true;
            }
            yield return null;
        }
        ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0f,180f,270f);
        StageTransform.localEulerAngles = new Vector3(0, 0, 0);
        finishAction();
        finishIndicator(GameDataManager.Instance.chapterData.GetUIOrderIndexByID(id));
    }

    /// <summary>
    /// Every state hides the lock, play, gallery and progress text; UNLOCKED and PURCHASED also
    /// show the flag. ProgressFlagText is optional and is checked before use.
    /// </summary>
    public void SetPurchased(State state)
    {
        switch (state)
        {
            case State.LOCKED:
                LockObject.SetActive(false);
                PlayObject.SetActive(false);
                GalleryObject.SetActive(false);
                ProgressText.gameObject.SetActive(false);
                if (ProgressFlagText)
                {
                    ProgressFlagText.gameObject.SetActive(false);
                }
                ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0f, 180f, 270f);
                break;
            case State.UNLOCKED:
                LockObject.SetActive(false);
                PlayObject.SetActive(false);
                GalleryObject.SetActive(false);
                ProgressText.gameObject.SetActive(false);
                if (ProgressFlagText)
                {
                    ProgressFlagText.gameObject.SetActive(false);
                }
                ProgressFlag.SetActive(true);
                ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0f, 180f, 270f);
                break;
            case State.PURCHASED:
                LockObject.SetActive(false);
                PlayObject.SetActive(false);
                GalleryObject.SetActive(false);
                ProgressText.gameObject.SetActive(false);
                if (ProgressFlagText)
                {
                    ProgressFlagText.gameObject.SetActive(false);
                }
                ProgressFlag.SetActive(true);
                ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0f, 180f, 270f);
                break;
        }
    }

    public void SetChapterProgress(Chapter ch, float highDistance, float completeDistance, bool hasNewPicture)
    {
        // Finite chapters clamp the high distance to the complete distance, so progress tops out
        // at 100. Infinity mode is not clamped: 1500 of 1000 gives 150.
        if (!ch.isInfinityMode && highDistance > completeDistance)
            highDistance = completeDistance;
        float progress = highDistance / completeDistance * 100;
        if (ch.isInfinityMode)
        {
            ProgressText.text = string.Format("");
        }
        else
        {
            ProgressText.text = string.Format("");
            if (ProgressFlagText)
            {
                ProgressFlagText.text = string.Format("");
            }
        }


        // Mathf.Lerp clamps its fraction to 0..1. Example: half the distance gives -1.46 + 0.5 ×
        // (-14.458 + 1.46) ≈ -7.96.
        float xPosition = Mathf.Lerp(percent0XPosition, percent100XPosition, highDistance / completeDistance);
        ProgressFlag.transform.localPosition = new Vector3(xPosition, ProgressFlag.transform.localPosition.y, ProgressFlag.transform.localPosition.z);

        // The flag is hidden only when there is no progress at all.
        if (progress == 0)
            ProgressFlag.SetActive(false);
        else
            ProgressFlag.SetActive(true);

        // A non-empty list maps images 0, 1 and 2 to Picture1–3, so it is read as holding at least
        // three images.
        if (ch.galleryImageList.Count > 0)
        {
            if (ch.galleryImageList[0].IsComplete())
            {
                Picture1.SetActive(true);
            }
            else
            {
                Picture1.SetActive(false);
            }

            if (ch.galleryImageList[1].IsComplete())
            {
                Picture2.SetActive(true);
            }
            else
            {
                Picture2.SetActive(false);
            }

            if (ch.galleryImageList[2].IsComplete())
            {
                Picture3.SetActive(true);
            }
            else
            {
                Picture3.SetActive(false);
            }
        }

        int totalPieces = 0;
        int totalCollectedPicece = 0;
        bool hasReadyToGetPicture = false;
        // Pieces are counted across all images. Any complete image whose reward has not been
        // collected turns on the new-picture indicator.
        foreach (var img in ch.galleryImageList)
        {
            if (img.IsComplete() && img.isRewardGot == false)
            {
                hasReadyToGetPicture = true;
            }
            foreach (var item in img.pieceList)
            {
                if (item.isCollected==true)
                {
                    totalCollectedPicece++;
                }
                totalPieces++;
            }
        }

        PictureProgressText.text = string.Format("{0}/{1}", totalCollectedPicece, totalPieces);
        
        if(hasReadyToGetPicture == true)
        {
        NewPictureIndicator.SetActive(true);
        }
        else
        {
        NewPictureIndicator.SetActive(false);

        }

        // The completion particle needs every piece collected and progress of at least 100. With
        // no pieces at all the counts are both 0, so distance alone decides.
        if ( (totalPieces == totalCollectedPicece) && progress >= 100 )
            ProgressCompleteParticle.SetActive(true);
        else
            ProgressCompleteParticle.SetActive(false);

        // The reward parent follows whether the previous chapter is cleared; nothing changes if
        // there is no parent or no previous chapter.
        if (CompleteRewardParent && Chapter.GetPrevChapter(ch.chapterID) != null)
        {
            CompleteRewardParent.SetActive(Chapter.GetPrevChapter(ch.chapterID).IsClear());
        }
    }
}
