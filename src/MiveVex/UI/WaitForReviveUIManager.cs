/*
 * Runs the revive prompt shown when a run ends. On enable it saves chapter data, starts a
 * real-time countdown of MaxCountSecond seconds and wires the revive buttons. Owners of the
 * revival or total pack get a package button that revives at once. Everyone else gets an ad
 * button, whose rewarded video revives on Finished and ends the game on any other result. If the
 * countdown expires while still flagged as running, the level is set to game over.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameSparks.Api.Messages;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI
{
    public class WaitForReviveUIManager : DataManagerAccessClassParent 
    {
        public Image ContinueInnerCircle;

        public Button CountBtn;

        public TextMeshProUGUI ContinueText;

        public Button ReviveByJewelBtn;

        public Button ReviveByAdBtn;
        
        public Button ReviveByPackageBtn;

        /// <summary>
        /// Countdown length in real-time seconds, so it is not affected by pausing through
        /// Time.timeScale.
        /// </summary>
        public float MaxCountSecond = 5f;

        public GameObject Background;

        /// <summary>
        /// startTime can be moved back by taps on CountBtn; endTime is not read in this class.
        /// </summary>
        float startTime, endTime;

        /// <summary>
        /// Cleared by ExitCountDown so that an expired countdown does not also trigger game over.
        /// </summary>
        bool isCountDownRunning;

        protected override void Awake()
        {
            base.Awake();
        }

        void OnEnable()
        {
            Singleton<DataManager>.Instance.SaveChapterData();
            Singleton<DataManager>.Instance.SaveChapterLevel();
            // The background shrinks to half size over 5 seconds.
            Background.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 5);
            // The "CountDown" tag lets ExitCountDown and the ad branch stop this coroutine by
            // name.
            Timing.RunCoroutine(StartCount(), "CountDown");
            CountBtn.onClick.AddListener(() =>
            {
                // Each tap moves the start one second earlier, cutting one second off the
                // remaining time.
                startTime -= 1;
            });
            SetReviveByJewelBtn();

            //检查是否已经解锁复活礼包
            if (dataManager.userData.revival_pack || dataManager.userData.total_pack)
            {
                ReviveByJewelBtn.gameObject.SetActive(false);
                ReviveByAdBtn.gameObject.SetActive(false);
                ReviveByPackageBtn.gameObject.SetActive(true);
                ReviveByPackageBtn.onClick.AddListener(() =>
                {
                    ExitCountDown();
                    Singleton<GUIManager>.Instance.SetInGameScreen();
                    Singleton<LevelManager>.Instance.ResetWithFly();
                    EventLogManager.SendEventLog($"revive_{dataManager.userData.GetSelectedChapter().chapterName}", "revival_pack", dataManager.GetDistance().ToString());
                });
            }
            else
            {
                ReviveByPackageBtn.gameObject.SetActive(false);
                ReviveByAdBtn.onClick.AddListener(() =>
                {
                    //广告
                    Singleton<AdManager>.Instance.FailLevel(Singleton<GameDataManager>.Instance.GetCurrLevel().ToString());

                    // The countdown is stopped before the ad so it cannot end the game while the
                    // ad plays; with no ad ready it keeps running to game over.
                    if (!Singleton<AdManager>.Instance.IsVideoAdReady("reviveWall")) return;
                    Timing.KillCoroutines("CountDown");

                    Singleton<AdManager>.Instance.ShowRewardedAds("reviveWall",(ShowResult result) =>
                    {
                        switch (result)
                        {
                            // Failed and every other non-Finished result end the game, because the
                            // countdown that would have done so was already killed.
                            case ShowResult.Failed:
                            default:
                                Singleton<LevelManager>.Instance.SetGameOver();
                                break;
                            case ShowResult.Finished:

                                ExitCountDown();
                                Singleton<GUIManager>.Instance.SetInGameScreen();
                                Singleton<LevelManager>.Instance.ReviveByAds();


                                EventLogManager.SendEventLog($"revive_{dataManager.userData.GetSelectedChapter().chapterName}", "by_ads", dataManager.GetDistance().ToString());
                                int reviveAdsType = GlobalProperties.GetInt("reviveAdsType");

                                // After an ad revive the camera is snapped back to the player and
                                // the game is unpaused.
                                Singleton<CameraBehavior>.Instance.SetCameraPositionToPlayer();
                                Singleton<GameManager>.Instance.UnPause();
                                
                                break;
                        }
                    });
                });
            }
        }

        void SetReviveByJewelBtn()
        {
            ReviveByJewelBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Removing all listeners here stops the next OnEnable from stacking duplicate handlers on
        /// the same buttons.
        /// </summary>
        void OnDisable()
        {
            StopAllCoroutines();
            CountBtn.onClick.RemoveAllListeners();
            ReviveByJewelBtn.onClick.RemoveAllListeners();
            ReviveByAdBtn.onClick.RemoveAllListeners();
            ReviveByPackageBtn.onClick.RemoveAllListeners();
        }
        
        

        void ExitCountDown()
        {
            isCountDownRunning = false;
            Timing.KillCoroutines("CountDown");
        }

        IEnumerator<float> StartCount()
        {
            isCountDownRunning = true;

            startTime = Time.realtimeSinceStartup;

            int prev = -1;

            while (startTime + MaxCountSecond > Time.realtimeSinceStartup)
            {
                // Whole seconds left, rounded up; for example, 5 seconds with 1.2 elapsed shows 4.
                int currentCount = Mathf.CeilToInt(MaxCountSecond - (Time.realtimeSinceStartup - startTime));
                ContinueText.text = currentCount.ToString();
                // prev starts at -1, so the tick plays on the first frame and then once each time
                // the shown number changes.
                if (prev != currentCount)
                {
                    Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.CountDown, transform.position);
                }

                // The ring drains linearly from full to empty over the countdown.
                ContinueInnerCircle.fillAmount = (MaxCountSecond - (Time.realtimeSinceStartup - startTime)) / MaxCountSecond;

                yield return Timing.WaitForOneFrame;
                prev = currentCount;
            }

            // Reached only on natural expiry, since a killed coroutine never resumes; the flag
            // guards against a countdown that was already exited.
            if (isCountDownRunning)
            {
                Singleton<LevelManager>.Instance.SetGameOver();
            }
        }
    }
}
