/*
 * Small menu button for the current ad box that fills a progress image with the countdown and
 * swaps badge sprites and colours by state. It rebuilds itself whenever GameDataManager's
 * CurrentAdBox changes. Tapping it opens the box and shows the reward in a RewardPopup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;


public class BoxOpenButton : ADBoxDisplay
{
    public Image ProgressImage;
    public Image BadgeImage;
    public Color CompleteColor;
    public Color ProgressColor;
    public Sprite CompleteSprite;
    public Sprite NewBoxSprite;

    AdBox _lastAdsBox;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        // This is a reference comparison, so any new AdBox object, even one with identical data,
        // rebuilds the model and the state.
        if(_lastAdsBox != GameDataManager.Instance.CurrentAdBox)
        {
            CreateCurrentAdBox();
        }

        base.Update();

        // Read after base.Update so the fill uses the percent computed in this frame.
        if (currProgress == Progress.Progressing)
        {
            ProgressImage.fillAmount = percent;
        }

        _lastAdsBox = GameDataManager.Instance.CurrentAdBox;
    }

    public void OpenInventory()
    {
        // Opens the current box whatever its state; the reward shows in the menu's RewardPopup.
        GameDataManager.Instance.OpenAdBox((r) => { OpenRewardPopup(r); }, (error) => { FailPopup(error); });
    }

    void OpenRewardPopup(AdBoxReward reward)
    {
        // FindObjectOfType only finds active objects, so a RewardPopup must be active in the scene
        // when the reward arrives.
        FindObjectOfType<RewardPopup>().ShowPopup(reward);
    }

    void FailPopup(string error)
    {
    }

    protected override void Switch(Progress newProgress)
    {
        base.Switch(newProgress);
        switch (newProgress)
        {
            case Progress.New:
                ProgressImage.enabled = false;
                BadgeImage.enabled = true;
                BadgeImage.sprite = NewBoxSprite;
                TimeText.enabled = false;
                break;
            case Progress.Progressing:
                ProgressImage.enabled = true;
                ProgressImage.color = ProgressColor;
                BadgeImage.enabled = false;
                TimeText.enabled = true;
                break;
            case Progress.Completed:
                ProgressImage.enabled = true;
                ProgressImage.color = CompleteColor;
                ProgressImage.fillAmount = 1.0f;
                BadgeImage.enabled = true;
                BadgeImage.sprite = CompleteSprite;
                TimeText.enabled = false;
                break;
            case Progress.Empty:
                // Deactivating the object stops Update. The button only comes back when something
                // re-enables it, and OnEnable then rebuilds it from the current box.
                gameObject.SetActive(false);
                ProgressImage.enabled = false;
                BadgeImage.enabled = false;
                TimeText.enabled = false;
                break;
        }
    }
}
