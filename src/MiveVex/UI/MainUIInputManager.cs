/*
 * Turns the "Pause" and "MainAction" buttons of one Rewired player into main-menu navigation. A
 * back press pops and runs the newest job from the static backBtnJobStack, and when the stack is
 * empty a native dialog asks whether to quit. On the main or purchase overlay, releasing
 * MainAction casts a ray from the main camera through the mouse position. The button component on
 * the hit collider decides which chapter is stored and which overlay uiTransition switches to.
 * Update uses the player fetched in Awake, so Awake must run first.
 */
using MiveVex;
using MiveVex.Achievement;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using VoxelBusters.NativePlugins;

namespace MiveVex.UI
{
    public class MainUIInputManager : Singleton<MainUIInputManager>
    {
        /// <summary>
        /// Last in, first out: the newest handler runs on the next back press, so nested screens
        /// unwind one level per press. Being static, it is shared by every instance and outlives
        /// any one of them.
        /// </summary>
        public static Stack<Action> backBtnJobStack = new Stack<Action>();

        public MainUIController mainUI;
        public MainUITransition uiTransition;
        public UIDotIndicator scrollIndicator;
        public InfiniteRankOverlay RankOverlay;
        public int playerId = 0; // The Rewired player id of this character
        private Rewired.Player player; // The Rewired Player
        protected override void Awake()
        {
            base.Awake();
            // Fetched once; playerId has to be set before Awake for a different player to be used.
            player = Rewired.ReInput.players.GetPlayer(playerId);
        }

        private void BackButtonDown()
        {
            if (backBtnJobStack.Count != 0)
            {
                Action job = backBtnJobStack.Pop();
                job();
            } else
            {
                // ask
                string[] buttonTitles = { "No", "Yes" };
                // The callback gets the title of the pressed button, and only "Yes" quits; "No"
                // just closes the dialog.
                NPBinding.UI.ShowAlertDialogWithMultipleButtons("Quit", "Do you really want to quit the game?", buttonTitles, (buttonPressed) =>
                {
                    if (buttonPressed.Equals("Yes"))
                    {
                        Application.Quit();
                    }
                });
            }      
        }

        private void Update()
        {
            if (player.GetButtonDown("Pause"))
            {
                // Off the main overlay with no job queued, a default return-to-main job is pushed
                // so the BackButtonDown call below pops it instead of asking to quit. On the main
                // overlay with an empty stack, the press opens the quit dialog.
                if (MainUITransition.CURRENT_OVERLAY != MainUITransition.MAIN && backBtnJobStack.Count == 0)
                {
                    backBtnJobStack.Push(() =>
                    {
                        MainUIController.Instance.BackToMain();
                    });
                }
                BackButtonDown();
            }

            if (MainUITransition.CURRENT_OVERLAY == MainUITransition.MAIN || MainUITransition.CURRENT_OVERLAY == MainUITransition.NEED_PURCHASE)
            {
                // Acts on release, not on press.
                if (player.GetButtonUp("MainAction"))
                {
                    RaycastHit hit;
                    // Only 3D colliders are hit, so each clickable button needs one.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    {
                        // LevelPlayBtn is checked first, then GalleryBtn, then AdBalloonBtn, and
                        // the first match wins.
                        if (hit.collider.GetComponent<LevelPlayBtn>() != null)
                        {
                            LevelPlayBtn levelPlayBtn = hit.collider.GetComponent<LevelPlayBtn>();
                            // The chapter is stored before the switch so the next screen reads the
                            // new selection.
                            GameDataManager.Instance.userData.selectChapterID = levelPlayBtn.chapterID;
                            // Chapter 7 opens the rank overlay and fills its data; every other
                            // chapter opens the stage screen.
                            if (levelPlayBtn.chapterID == 7)
                            {
                                uiTransition.Switch(MainUITransition.INFINITE_RANK);
                                RankOverlay.SetRankData();
                            }
                            else
                            {
                                uiTransition.Switch(MainUITransition.STAGE);
                                // Achievement items are re-initialized only in the callback, after
                                // the selected list has loaded.
                                AchievementManager.Instance.LoadSelectedAchievementList(() =>
                                {
                                    AchievementUIListItem[] achi = mainUI.transform.GetComponentsInChildren<AchievementUIListItem>();
                                    foreach (AchievementUIListItem item in achi)
                                    {
                                        item.Init();
                                    }
                                });                  
                            }

                            // Runs after either branch, passing the scroll indicator's current
                            // index.
                            mainUI.SetStage(levelPlayBtn, scrollIndicator.currIdx);

                        }
                        else if (hit.collider.GetComponent<GalleryBtn>() != null)
                        {
                            GalleryBtn galleryBtn = hit.collider.GetComponent<GalleryBtn>();
                            GameDataManager.Instance.userData.selectChapterID = galleryBtn.chapterID;
                            uiTransition.Switch(MainUITransition.GALLERY);

                            // Writes 0 under the chapter's NEW_ARTIFACT key once its gallery
                            // opens.
                            PlayerPrefs.SetInt(GameDataManager.Instance.NEW_ARTIFACT(galleryBtn.chapterID), 0);
                        }
                        else if (hit.collider.GetComponent<AdBalloonBtn>() != null)
                        {
                            AdBalloonBtn adBtn = hit.collider.GetComponent<AdBalloonBtn>();

                            // The popup opens only when a GameDataManager exists, and the balloon
                            // is then hidden.
                            if (GameDataManager.IsExist())
                            {
                                MainUIPopupManager.instance.ShowAdBalloon(5);
                                adBtn.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Works like a gallery click, but uses the chapter already stored in selectChapterID.
        /// </summary>
        public void OpenGalleryByCurrentChapter()
        {
            uiTransition.Switch(MainUITransition.GALLERY);
            PlayerPrefs.SetInt(GameDataManager.Instance.NEW_ARTIFACT(GameDataManager.Instance.userData.selectChapterID), 0);
        }

        public void OpenCharacterShop()
        {
            uiTransition.Switch(MainUITransition.CHARACTER);
        }
    }
}
