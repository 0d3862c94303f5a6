/*
 * Shows one mission slot in the mission list and rebuilds itself from the manager's slot on each
 * enable and whenever a new mission arrives. An empty slot shows either an add button or nothing.
 * A filled slot shows its progress bar, colored title and counts, level stars, reward and pack
 * icon. The add and skip buttons both play a rewarded ad; when the ad finishes, they ask the
 * manager for a new random mission in this slot and rebuild. Script-added listeners are cleared
 * before each rebuild and on disable, so repeated rebuilds do not stack handlers.
 */
using DG.Tweening;
using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MiveVex.Achievement
{
    public class AchievementUIListItem : DataManagerAccessClassParent
    {
        /// <summary>
        /// Index into AchievementManager.selectedAchievement, which has three slots, so it must be
        /// 0 to 2.
        /// </summary>
        public int selectedAchievementIndex;

        /// <summary>
        /// Shows the skip button when the slot holds a mission.
        /// </summary>
        public bool isSkipable;

        /// <summary>
        /// When the slot is empty, shows the add button instead of hiding both backgrounds.
        /// </summary>
        public bool isAddable;

        public GameObject NormalBackground;

        public GameObject AddMissionBackground;
        /// <summary>
        /// Fetched in Awake, so RemoveBtnListeners can use it even before an empty slot has been
        /// shown.
        /// </summary>
        private Button AddMisstionBtn;

        public Image BackgroundProgress;

        public Image ProgressKeyImage;

        public Text MissionText;

        public GameObject RewardCoinGO;

        public GameObject RewardJewelGO;

        public TextMeshProUGUI RewardText;

        public TextMeshProUGUI ProgressText;

        public TextMeshProUGUI ProgressMaxText;

        public TextMeshProUGUI LevelText;

        public Button SkipBtn;

        public GameObject MissionPackIcon;

        /// <summary>
        /// The mission shown by the last Init; null for an empty slot.
        /// </summary>
        private SnowRunAchievement _achievement;

        protected override void Awake()
        {
            base.Awake();
            // AddMissionBackground must be assigned and must carry a Button.
            AddMisstionBtn = AddMissionBackground.GetComponent<Button>();
        }

        protected void OnEnable()
        {
            // Rebuilding on every enable makes the row reflect changes made while it was hidden.
            Init();
        }

        public void Init()
        {
            // Clearing first keeps a single handler per button however often Init runs.
            RemoveBtnListeners();

            _achievement = AchievementManager.Instance.selectedAchievement[selectedAchievementIndex];
            if (_achievement == null)
            {
                if (isAddable)
                {
                    NormalBackground.SetActive(false);
                    AddMissionBackground.SetActive(true);
                    AddMisstionBtn = AddMissionBackground.GetComponent<Button>();
                    AddMisstionBtn.onClick.AddListener(() =>
                    {
                        AdManager.Instance.ShowRewardedAds("skipMission", (result) =>
                        {
                            switch (result)
                            {
                                case ShowResult.Finished:
                                    {
                                        Debug.Log("The AdKeySkipMission ad was successfully shown.");
                                        // Init is passed as the callback so the row rebuilds once
                                        // the slot is filled; on the server path that happens only
                                        // when the response arrives.
                                        if (GameDataManager.IsExist())
                                        {
                                            AchievementManager.Instance.AddRandomMissionToSelectedSlot(selectedAchievementIndex, Init);
                                            RemoveBtnListeners();
                                        }
                                        else
                                        {
                                            // Without GameDataManager the manager's server flag
                                            // stays false, so the slot is filled at once and Init
                                            // can run right away.
                                            AchievementManager.Instance.AddRandomMissionToSelectedSlot(selectedAchievementIndex);
                                            RemoveBtnListeners();
                                            Init();
                                        }
                                        break;
                                    }
                                // Skipped or failed ads only log, and the slot stays empty.
                                case ShowResult.Skipped:
                                    {
                                        Debug.Log("The AdKeySkipMission ad was skipped before reaching the end.");
                                        break;
                                    }
                                case ShowResult.Failed:
                                    {
                                        Debug.LogError("The AdKeySkipMission ad failed to be shown.");
                                        break;
                                    }
                            }
                        }, false);
                    });

                }
                else
                {
                    // A slot that is empty and cannot be added to shows neither background.
                    NormalBackground.SetActive(false);
                    AddMissionBackground.SetActive(false);
                }
                // Everything below needs a mission, so an empty slot stops here.
                return;
            }
            else
            {
                NormalBackground.SetActive(true);
                AddMissionBackground.SetActive(false);
            }

            // The skip flow matches the add flow but replaces the current mission, and it passes
            // true as the last argument instead of false.
            if (isSkipable)
            {
                SkipBtn.gameObject.SetActive(true);
                SkipBtn.onClick.AddListener(() =>
                {
                    AdManager.Instance.ShowRewardedAds("skipMission", (result) =>
                    {
                        switch (result)
                        {
                            case ShowResult.Finished:
                                {
                                    Debug.Log("The AdKeySkipMission ad was successfully shown.");
                                    if (GameDataManager.IsExist())
                                    {
                                        AchievementManager.Instance.AddRandomMissionToSelectedSlot(selectedAchievementIndex, Init);
                                        RemoveBtnListeners();
                                    }
                                    else
                                    {
                                        AchievementManager.Instance.AddRandomMissionToSelectedSlot(selectedAchievementIndex);
                                        RemoveBtnListeners();
                                        Init();
                                    }
                                    break;
                                }
                            case ShowResult.Skipped:
                                {
                                    Debug.Log("The AdKeySkipMission ad was skipped before reaching the end.");
                                    break;
                                }
                            case ShowResult.Failed:
                                {
                                    Debug.LogError("The AdKeySkipMission ad failed to be shown.");
                                    break;
                                }
                        }
                    }, true);
                });
            }
            else
            {
                SkipBtn.gameObject.SetActive(false);
                SkipBtn.onClick.RemoveAllListeners();
            }

            // A cleared mission shows a full bar, hides the key image, turns a child named Image
            // black if one exists and fires the Play trigger. BackgroundProgress must therefore
            // have an Animator.
            if (_achievement.IsClear())
            {
                this.BackgroundProgress.gameObject.SetActive(true);
                this.BackgroundProgress.fillAmount = 1f;
                this.ProgressKeyImage.gameObject.SetActive(false);
                var subImage = this.BackgroundProgress.transform.Find("Image");
                if (subImage != null)
                {
                    subImage.GetComponent<Image>().color = Color.black;
                }

                this.BackgroundProgress.GetComponent<Animator>().SetTrigger("Play");
            }
            else
            {
                this.BackgroundProgress.gameObject.SetActive(true);
                // The fill is the fraction of the target reached.
                this.BackgroundProgress.fillAmount = this._achievement.ProgressCurrent / this._achievement.ProgressTarget;
                this.ProgressKeyImage.gameObject.SetActive(true);
            }


            string missionName = "";
            // Each BreakColor and JumpBreakColor pair uses stage color 0 to 3. The word Color in
            // the title is wrapped in a rich-text color tag, the current count is tinted at full
            // alpha, the "/ target" label at 0.75 alpha, and the bar takes the color.
            switch (_achievement.eventType)
            {
                case AchievementGameEventType.BreakColor1:
                case AchievementGameEventType.JumpBreakColor1:
                    missionName = this._achievement.TitleWithCount.Replace("Color", string.Format("<color={0}>Color</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(0), 1f)));
                    this.MissionText.text = $"{missionName}";

                    this.ProgressText.text = string.Format("<color={0}>{1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(0), 1f), this._achievement.ProgressCurrent.ToString());
                    this.ProgressMaxText.text = string.Format("<color={0}>/ {1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(0), 0.75f), this._achievement.ProgressTarget.ToString());

                    this.BackgroundProgress.color = MiveVexUtil.GetAlphaColor(GetGameColor(0), 1f);
                    break;
                case AchievementGameEventType.BreakColor2:
                case AchievementGameEventType.JumpBreakColor2:
                    missionName = this._achievement.TitleWithCount.Replace("Color", string.Format("<color={0}>Color</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(1), 1f)));
                    this.MissionText.text = $"{missionName}";

                    this.ProgressText.text = string.Format("<color={0}>{1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(1), 1f), this._achievement.ProgressCurrent.ToString());
                    this.ProgressMaxText.text = string.Format("<color={0}>/ {1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(1), 0.75f), this._achievement.ProgressTarget.ToString());
                    this.BackgroundProgress.color = MiveVexUtil.GetAlphaColor(GetGameColor(1), 1f);
                    break;
                case AchievementGameEventType.BreakColor3:
                case AchievementGameEventType.JumpBreakColor3:
                    missionName = this._achievement.TitleWithCount.Replace("Color", string.Format("<color={0}>Color</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(2), 1f)));
                    this.MissionText.text = $"{missionName}";

                    this.ProgressText.text = string.Format("<color={0}>{1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(2), 1f), this._achievement.ProgressCurrent.ToString());
                    this.ProgressMaxText.text = string.Format("<color={0}>/ {1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(2), 0.75f), this._achievement.ProgressTarget.ToString());
                    this.BackgroundProgress.color = MiveVexUtil.GetAlphaColor(GetGameColor(2), 1f);
                    break;
                case AchievementGameEventType.BreakColor4:
                case AchievementGameEventType.JumpBreakColor4:
                    missionName = this._achievement.TitleWithCount.Replace("Color", string.Format("<color={0}>Color</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(3), 1f)));
                    this.MissionText.text = $"{missionName}";
                    this.ProgressText.text = string.Format("<color={0}>{1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(3), 1f), this._achievement.ProgressCurrent.ToString());
                    this.ProgressMaxText.text = string.Format("<color={0}>/ {1}</color>", MiveVexUtil.ConvertColorToAlpha(GetGameColor(3), 0.75f), this._achievement.ProgressTarget.ToString());
                    this.BackgroundProgress.color = MiveVexUtil.GetAlphaColor(GetGameColor(3), 1f);
                    break;
                // Running time shows whole seconds, truncated: 12.7 of 30 shows 12 / 30.
                case AchievementGameEventType.RunForSeconds:
                    this.MissionText.text = $"{this._achievement.TitleWithCount}";
                    this.ProgressText.text = string.Format("{0}", ((int)this._achievement.ProgressCurrent).ToString());
                    this.ProgressMaxText.text = string.Format("/ {0}", ((int)this._achievement.ProgressTarget).ToString());
                    this.BackgroundProgress.color = Color.white;
                    break;
                // Other types show the raw values on a white bar.
                default:
                    this.MissionText.text = $"{this._achievement.TitleWithCount}";
                    this.ProgressText.text = string.Format("{0}", this._achievement.ProgressCurrent.ToString());
                    this.ProgressMaxText.text = string.Format("/ {0}", this._achievement.ProgressTarget.ToString());
                    this.BackgroundProgress.color = Color.white;
                    break;
            }

            string levelStars = "";
            // Adds one <sprite=7> tag per mission level, so level 3 gives three.
            for (int i = 0; i < this._achievement.MissionLevel; i++)
            {
                levelStars += "<sprite=7>";
            }
            this.LevelText.text = levelStars;

            // Coin-only rewards show the coin icon and every other type shows the jewel icon. The
            // amount gets group separators and no decimals, such as 1,500 in English cultures.
            if (_achievement.RewardType == RewardType.CoinOnly)
            {
                this.RewardCoinGO.SetActive(true);
                this.RewardJewelGO.SetActive(false);
                this.RewardText.text = string.Format("{0:n0}", this._achievement.GetCompleteRewardPoint());
            }
            else
            {
                this.RewardCoinGO.SetActive(false);
                this.RewardJewelGO.SetActive(true);
                this.RewardText.text = string.Format("{0:n0}", this._achievement.GetCompleteRewardPoint());
            }

            // Mission pack owners see the pack icon on slots 1 and 2, the slots only the pack
            // fills; total pack alone shows no icon.
            if (dataManager.userData.mission_pack && selectedAchievementIndex != 0)
            {
                MissionPackIcon.SetActive(true);
            }
            else
            {
                MissionPackIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the main UI's stage color when a MainUIController exists, otherwise the theme's
        /// original set. Init only passes 0 to 3.
        /// </summary>
        public Color GetGameColor(int idx)
        {
            return MainUIController.IsExist() ? MainUIController.Instance.GetStageColor(idx) : ThemeManager.Instance.originalSets[idx].color;
        }

        protected void OnDisable()
        {
            // Clearing on disable means a hidden row cannot start another ad flow.
            RemoveBtnListeners();
        }

        /// <summary>
        /// Both buttons must be assigned. Only listeners added from script are removed; persistent
        /// calls set in the Inspector stay.
        /// </summary>
        void RemoveBtnListeners()
        {
            AddMisstionBtn.onClick.RemoveAllListeners();
            SkipBtn.onClick.RemoveAllListeners();
        }
    }
}
