/*
 * Builds the end-of-run screen each time the object is enabled. OnEnable adds any distance carried
 * in LevelManager.maintainedData to this attempt's distance and records it. It multiplies
 * collected and mission coins by the board and turntable factors, credits the bonus share, starts
 * count-up animations and wires the Home, Artifact, Retry and double-reward buttons. The anim
 * coroutine sets the reveal order: slider fill, then the double-reward button, then two seconds
 * later the bottom buttons. OnDisable saves missions, stops coroutines and removes the button
 * listeners OnEnable adds, so the next enable starts fresh.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using MiveVex.Achievement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AlmostEngine.Screenshot;

using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MovementEffects;
using TMPro;

namespace MiveVex.UI
{
    public class GameOverUIManager : DataManagerAccessClassParent
    {


        [Header("新界面")]
        public TextMeshProUGUI Distance;
        public Text Describe;
        public RectTransform CoinDestination;
        public CoinCollectEffect coinCollectEffect;
        public Slider slider;


        [Header("score")]
        public TextMeshProUGUI CurrentScoreText;
        public TextMeshProUGUI BestScoreText;
        public Image NormalImage;
        public Image BestImage;

        [Header("obtain objects")]	// obtain objects
        public TextMeshProUGUI ObtainKeys;
        public TextMeshProUGUI ObtainCoins;
        public TextMeshProUGUI ObtainArtifacts;

        [Header("Double Coin Objects")]
        public Button DoubleRewardBtn;
        public Button GotoDoubleCoinPackBtn;
        public GameObject DoubleCoinPackIcon;

        public TextMeshProUGUI ObtainCoinsText;
        public TextMeshProUGUI DoubleCoinsText;

        [Header("Like Btns")]
        public GameObject LikePanel;

        public Button FacebookLikeBtn;
        public TextMeshProUGUI FacebookLikeRewards;

        public Button InstagramLikeBtn;
        public TextMeshProUGUI InstagramLikeRewards;

        public Button TwitLikeBtn;
        public TextMeshProUGUI TwitLikeRewards;


        [Header("Bottom Btns")]
        public Button HomeBtn;
        public Button ArtifactBtn;
        public Image _newArtifactImage;
        public Button CharacterBtn;
        public Button RetryBtn;


        [Header("Mission and score - Slide")]
        public RectTransform PanelParent;
        public GameObject AchievementPanel;
        public GameObject ScoresPanel;
        public Button GotoScoreBtn;
        public Button GotoAchievementBtn;

        /// <summary>
        /// Delay before, and duration of, the panel slides, in seconds.
        /// </summary>
        public float movePanelWaitingTime = 0.5f;
        public float movePanelTime = 0.5f;

        [Header("Mission and score - properties")]
        public TextMeshProUGUI distanceText;
        public TextMeshProUGUI coinsText;
        public TextMeshProUGUI comboText;
        public TextMeshProUGUI flipText;
        public GameObject missionBlock;
        public TextMeshProUGUI missionText;

        [Header("Screen Shots")]
        public GameObject screenShotCircle;
        public RawImage screenShotRawImage;
        public Button screenShotShareBtn;
        public GameObject screenShotShareCanvas;

        [Header("Character Levelup Tutorial Panel")]
        public TutorialPanelConnector LevelupTutorialPanel;

        /// <summary>
        /// Set true on each enable and cleared when MoveToScorePanel first finishes its slide, so
        /// the score count-up plays only on the first visit to that panel.
        /// </summary>
        private bool isFirstScoreLoading;

        /// <summary>
        /// Found once in Awake; it is null when the scene has no ScreenshotManager, and
        /// ShowScreenShot and OnDisable both check for that.
        /// </summary>
        private ScreenshotManager sm;

        protected override void Awake()
        {
            base.Awake();

            sm = FindObjectOfType<ScreenshotManager>();
        }

        [Header("CoinCollectEffect")]
        public CoinEffectManager collectEffect;

        /// <summary>
        /// Pressing S runs BeTwiceAsMuch with a random start of 2000–9999 and end of 10000–19999
        /// (Random.Range excludes its int maximum); it animates and credits coins as the ad-doubled
        /// path does.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                StartCoroutine(BeTwiceAsMuch(UnityEngine.Random.Range(2000, 10000), UnityEngine.Random.Range(10000, 20000)));
            }
        }





        void OnEnable()
        {
            #region Scores property setting
            isFirstScoreLoading = true;

            // Combined distance is this attempt plus any carried-over distance, or just this
            // attempt when maintainedData is null; ClearMaintainedData further down empties that
            // data, so every read of it in this method must come first.
            var score = dataManager.GetDistance() + (LevelManager.maintainedData?.distance ?? 0);
            CurrentScoreText.text = string.Format("{0:n0}m", score);

            clsUserAchievement.MaximumRange(score);


            // Outside the Tutorial-Arctic scene, the current level's mission data gets the
            // distance as HowManyMeters and is saved; a tutorial run stores nothing here.
            if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
            {
                var misData = MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel(), false);
                misData.HowManyMeters = score;
                misData.save();
            }

            BestScoreText.color = MiveVexUtil.ConvertColor("FFA200FF");
            #endregion

            Singleton<AdManager>.Instance.FailLevel(Singleton<GameDataManager>.Instance.GetCurrLevel().ToString());


            var coinMultiplier = Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).CoinAdition;
            var turnTableReward = Singleton<DataManager>.Instance.GetTurntableRewardMultiple();

            // The cast truncates after both multipliers: 37 coins with board 1.5 and turntable 1
            // give 55.5, shown and animated as 55.
            var Coin = (int)((dataManager.ingameTotalCoin + dataManager.missionCompleteCoinReward) * coinMultiplier * turnTableReward);
            Debug.Log("ingameTotalCoin：" + dataManager.ingameTotalCoin + "missionCompleteCoinReward:" + dataManager.missionCompleteCoinReward +
                "金币倍率为：" + coinMultiplier + "转盘奖励倍率为：" + turnTableReward + "未广告加倍前总金币为：" + Coin);
            ObtainCoins.text = string.Format("{0:n0}", UnitConversion(Coin));
            // Credits the bonus share, Coin × (m − 1) / m, where m is the combined multiplier;
            // LevelManager.SetGameOver has banked the base. With Coin 360 and m 3 this adds 240
            // above the base 120. When m is 1 nothing is added.
            Singleton<GameDataManager>.Instance.AddCoin((int)(Coin * ((coinMultiplier * turnTableReward - 1 )/ (coinMultiplier * turnTableReward))));
            // Runs on the realtime segment and times itself with realtimeSinceStartup, so the
            // count-up advances even when Time.timeScale is zero.
            Timing.RunCoroutine(TextAddAnimation(ObtainCoins, 0, Coin), Segment.RealtimeUpdate);


            StartCoroutine(anim(Distance, dataManager.GetDistance() + (LevelManager.maintainedData?.distance ?? 0), 1.0f));


            // The button hides before the ad call so it cannot be tapped twice; DoubleWithAd's
            // first callback drops this listener and counts from Coin up to 2 × Coin, while its
            // second callback shows the button again.
            DoubleRewardBtn.onClick.AddListener(() =>
            {
                DoubleRewardBtn.gameObject.SetActive(false);
                dataManager.DoubleWithAd(() =>
                {
                    Singleton<AdManager>.Instance.UserCustomEvent("double_tap_times");
                    DoubleRewardBtn.onClick.RemoveAllListeners();
                    StartCoroutine(BeTwiceAsMuch(Coin, Coin * 2));
                },()=> { DoubleRewardBtn.gameObject.SetActive(true); });
            });

            #region btn new
            // Home points the current chapter level at optionalMaxLevel and saves the selected
            // missions before loading main_runtime.
            HomeBtn.onClick.AddListener(() =>
            {
                Debug.Log("Game Over UI To Home");
                Singleton<GameDataManager>.Instance.SetCurrChapterLevel(Singleton<GameDataManager>.Instance.userData.optionalMaxLevel);
                dataManager.SaveAllSelectedMission();
                Singleton<LevelManager>.Instance.GotoLevel("main_runtime");

                Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            });

            NewImager(_newArtifactImage);
            // Loads main_runtime and, from the load callback, waits for the main UI before opening
            // the gallery for the current chapter.
            ArtifactBtn.onClick.AddListener(() =>
            {
                Singleton<LevelManager>.Instance.GotoLevel("main_runtime", () =>
                {
                    Timing.RunCoroutine(WaitForMainUIInputManager());
                });
                Debug.Log("Game Over UI To Artifact");
                Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
                dataManager.SaveAllSelectedMission();
            });
            #endregion

            Debug.Log("失败结束界面。。。。。");

            // Retry stays hidden for five seconds, and its listener is attached only when it
            // reappears, so no tap is handled before then.
            RetryBtn.gameObject.SetActive(false);
            Timing.CallDelayed(5f, () =>
            {
                RetryBtn.gameObject.SetActive(true);
                RetryBtn.onClick.AddListener(() =>
                {
                    Debug.Log("Game Over UI To Retry");
                    dataManager.SaveAllSelectedMission();
                    Singleton<LevelManager>.Instance.GotoLevel("main_runtime");
                });
            });

            screenShotCircle.gameObject.SetActive(false);


            // Cleared after every read above, so later reads get null and count only their own
            // attempt's distance.
            Singleton<LevelManager>.Instance.ClearMaintainedData();


            // Marks the level-up tutorial as seen the first time a level-up is available, checking
            // that GameDataManager exists before asking it.
            if (!MyPlayerPrefs.HaveSeenLevelUpTutorialInGameUI && Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.IsLevelUpAvailable())
            {
                MyPlayerPrefs.HaveSeenLevelUpTutorialInGameUI = true;
            }

            // Both buttons start hidden. The anim coroutine later activates them and their shared
            // parent object.
            HomeBtn.gameObject.SetActive(false);
            ArtifactBtn.gameObject.SetActive(false);
        }


        /// <summary>
        /// Steps the slider toward value every 0.03 s for about time seconds while the label
        /// already shows the final value. With value 1000 and time 1, delta is (int)(1000 / 33.33)
        /// = 30 and the loop runs 34 times, so the assignment after it pins the slider to exactly
        /// 1000. It then shows the double-reward button, and two seconds later the bottom row and
        /// its Home and Artifact buttons, which OnEnable hid.
        /// </summary>
        public IEnumerator anim(TextMeshProUGUI result, int value, float time)
        {
            const float interval = 0.03f;
            int delta = (int)(value / (time / interval));
            int now = 0;
            for (int i = 0; i < time / interval; i++)
            {
                now += delta;
                result.text = UnitConversion(value) + "/1,500m";
                slider.value = now;
                yield return new WaitForSeconds(interval);
            }
            slider.value = value;
            result.text = UnitConversion(value) + "/1,500m";
            DoubleRewardBtn.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            HomeBtn.transform.parent.gameObject.SetActive(true);
            HomeBtn.gameObject.SetActive(true);
            ArtifactBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts the coin label from star to end, waits 1.3 s and flies the coin effect to
        /// CoinDestination. It then credits star × (m − 1) / m, with m the board and turntable
        /// product: with star 120 and m 1.5 it credits 40, and with m 1 nothing. StartCoroutine
        /// launches it, so a disable during the wait stops it before any credit.
        /// </summary>
        public IEnumerator BeTwiceAsMuch(int star, int end)
        {
            Timing.RunCoroutine(TextAddAnimation(ObtainCoins, star, end), Segment.RealtimeUpdate);
            yield return new WaitForSeconds(1.3f);     
            coinCollectEffect.CoinDestination = CoinDestination;
            coinCollectEffect.transform.SetParent(this.transform);
            Singleton<CoinCollectEffect>.Instance.ShowMainUICoinEffect(end, () => { });
            var coinMultiplier = Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).CoinAdition;
            var turnTableReward = Singleton<DataManager>.Instance.GetTurntableRewardMultiple();
            Singleton<GameDataManager>.Instance.AddCoin((int)(star * ((coinMultiplier * turnTableReward - 1) / (coinMultiplier * turnTableReward))));
            Debug.Log("广告增加增加金币：" + star);
        }

        /// <summary>
        /// Below one million it returns N0 grouping, 12345 as 12,345 in an English culture; from
        /// one million up it divides as integers and appends m, so 2,750,000 becomes 2m.
        /// </summary>
        string UnitConversion(int _coin)
        {
            string _totalScoreStr;

            if (_coin >= 1000000)
            {
                _totalScoreStr = (_coin / 1000000).ToString("N0") + "m";
            }
            else
            {
                _totalScoreStr = _coin.ToString("N0");
            }
            return _totalScoreStr;
        }
        public void NewImager(Image _newArtifactImage)
        {
        }


        /// <summary>
        /// Same path as the Artifact button, but the callback opens the character shop instead of
        /// the gallery.
        /// </summary>
        private void GotoCharacterPanel()
        {
            Singleton<LevelManager>.Instance.GotoLevel("main_runtime", () =>
            {
                Timing.RunCoroutine(WaitForMainUIAndGotoCharacter());
            });
            Debug.Log("Game Over UI To Character");
            Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            dataManager.SaveAllSelectedMission();

        }

        private void GotoBuyDoubleCoin()
        {
        }

        private void InitLikeBtnsByClickCount()
        {
        }

        /// <summary>
        /// Crops the first active resolution's capture to a square by reading a width × width block
        /// from the bottom-left corner, so a 1080 × 1920 capture shows its lower 1080 × 1080; the
        /// block fits only when height is at least width. A null capture or no manager hides the
        /// share circle.
        /// </summary>
        private void ShowScreenShot()
        {
            if (sm != null)
            {
                var m_Texture = sm.m_Config.GetFirstActiveResolution().m_Texture;
                if (m_Texture != null)
                {
                    var pixels = m_Texture.GetPixels(0,0,m_Texture.width, m_Texture.width); //裁切图片方形显示
                    Texture2D croppedTexture = new Texture2D(m_Texture.width, m_Texture.width);
                    croppedTexture.SetPixels(pixels);
                    croppedTexture.Apply();
                    screenShotRawImage.texture = croppedTexture;
                    screenShotShareBtn.onClick.AddListener(() =>
                    {
                        screenShotShareCanvas.gameObject.SetActive(true);
                    });
                }
                else
                {
                    //分享按钮隐藏
                    screenShotCircle.gameObject.SetActive(false);
                }
            }
            else //无截图功能
            {
                screenShotCircle.gameObject.SetActive(false);
            }
        }

        private IEnumerator<float> WaitAndMoveToScorePanel()
        {
            yield return Timing.WaitForSeconds(movePanelWaitingTime);
            MoveToScorePanel();
        }

        private void MoveToScorePanel()
        {
            GotoScoreBtn.gameObject.SetActive(false);
            // Moves PanelParent to minus this object's width, taken from sizeDelta.x;
            // MoveToAchievementPanel moves it back to 0.
            float includeBtn = -this.GetComponent<RectTransform>().sizeDelta.x;
            LeanTween.moveX(PanelParent, includeBtn, movePanelTime).setEaseOutBack().setOnComplete(() =>
            {
                if (!dataManager.userData.GetSelectedChapter().isInfinityMode) //無盡之旅模式隱藏佳績
                { GotoAchievementBtn.gameObject.SetActive(true); }
                if (isFirstScoreLoading)
                {
                    isFirstScoreLoading = false;
                    // Counts the score label from the distance up to the in-game total score, once
                    // per enable.
                    Timing.RunCoroutine(TextAddAnimation(CurrentScoreText, dataManager.GetDistance(), dataManager.GetIngameTotalScore()));
                }
            });
        }

        private void MoveToAchievementPanel()
        {
            GotoAchievementBtn.gameObject.SetActive(false);
            LeanTween.moveX(PanelParent, 0, movePanelTime).setEaseOutBack().setOnComplete(() =>
            {
                GotoScoreBtn.gameObject.SetActive(true);
            });
        }

        private int GetTotalScore()
        {
            return dataManager.GetIngameTotalScore();
        }

        /// <summary>
        /// Polls once per frame until MainUIInputManager, MainUIController and GameDataManager all
        /// exist after the load, then stops coroutines tagged mainNavigation before opening the
        /// gallery.
        /// </summary>
        public IEnumerator<float> WaitForMainUIInputManager()
        {
            while (!Singleton<MainUIInputManager>.IsExist() || !Singleton<MainUIController>.IsExist() || !Singleton<GameDataManager>.IsExist())
            {
                yield return Timing.WaitForOneFrame;
            }

            Timing.KillCoroutines("mainNavigation");
            Singleton<MainUIInputManager>.Instance.OpenGalleryByCurrentChapter();
        }
        private IEnumerator<float> WaitForMainUIAndGotoCharacter()
        {

            while (!Singleton<MainUIInputManager>.IsExist() || !Singleton<MainUIController>.IsExist() || !Singleton<GameDataManager>.IsExist())
            {
                yield return Timing.WaitForOneFrame;
            }

            Timing.KillCoroutines("mainNavigation");
            Singleton<MainUIInputManager>.Instance.OpenCharacterShop();
        }

        /// <summary>
        /// Counts textGO linearly from prevValue to endValue over one second of real time, summing
        /// per-frame real deltas into timeFlow: going from 0 to 360, the label reads about 180 at
        /// half a second. The last frame inside the loop usually falls short of one second, so the
        /// code after it writes endValue exactly and restores white before completeCallback runs.
        /// </summary>
        private IEnumerator<float> TextAddAnimation(TextMeshProUGUI textGO, int prevValue, int endValue, Action completeCallback = null)
        {
            textGO.color = Color.yellow;

            // time, In Real World
            var startTime = Time.realtimeSinceStartup;

            // count up time, In Game World
            float timeFlow = 0;

            float prevTime = Time.realtimeSinceStartup;

            while (startTime + 1 > Time.realtimeSinceStartup)
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;

                int valueNum = prevValue + (int)((endValue - prevValue) * (timeFlow / 1));

                textGO.text = string.Format("{0:n0}", valueNum);
                prevTime = Time.realtimeSinceStartup;

                yield return Timing.WaitForOneFrame;
            }

            textGO.text = string.Format("{0:n0}", endValue);
            textGO.color = Color.white;

            completeCallback?.Invoke();
        }
        /// <summary>
        /// OnEnable adds listeners on every enable, so removing them here keeps them from stacking;
        /// StopAllCoroutines ends only coroutines started with StartCoroutine, such as anim and
        /// BeTwiceAsMuch, not those run through Timing.
        /// </summary>
        private void OnDisable()
        {
            Debug.Log("Game Over UI Disable");

            Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            dataManager.SaveAllSelectedMission();
            StopAllCoroutines();

            DoubleRewardBtn.onClick.RemoveAllListeners();
            GotoDoubleCoinPackBtn.onClick.RemoveAllListeners();
            FacebookLikeBtn.onClick.RemoveAllListeners();
            InstagramLikeBtn.onClick.RemoveAllListeners();
            TwitLikeBtn.onClick.RemoveAllListeners();
            HomeBtn.onClick.RemoveAllListeners();
            ArtifactBtn.onClick.RemoveAllListeners();
            CharacterBtn.onClick.RemoveAllListeners();
            RetryBtn.onClick.RemoveAllListeners();
            GotoAchievementBtn.onClick.RemoveAllListeners();
            GotoScoreBtn.onClick.RemoveAllListeners();

            // remove ScreenShot pointer because of rest
            if (sm != null)
            {
                // With the texture dropped, the next ShowScreenShot finds null and hides the share
                // circle.
                sm.m_Config.GetFirstActiveResolution().m_Texture = null;
            }
        }
    }

    
}
