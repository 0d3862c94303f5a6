using DragonBones;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Runs the guided first play; an Animator state machine drives the prompts, which call back into
/// the public methods here.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Static, so its value outlives this scene, and it chooses which of tutorialLevels Awake
    /// activates.
    /// </summary>
    public static int tutorialIndex = 0;

    int paramNextTrigger;
    /// <summary>
    /// Starts at -1 so the first trigger zone, index 0 or more, always moves the tutorial forward.
    /// </summary>
    int currentTutorialIdx = -1;

    public Animator animator;
    public Animator addhealthAni;
    public Animator reduceHealthAni;
    public Animator addPowerAni;

    public Button PauseButton;
    public Button ResumeButton;
    public Button GuideOKButton;
    public Button TrainingGoButton;
    public Button TutorialFinishButton;
    public Button SkipButton;
    public Button PauseHomeButton;
    public Button PauseMusicButton;
    public Button PauseSFXButton;
    public Button skillGuideBtn;

    RigidbodyInterface playerRigidbody;

    public Transform[] CheckPoints;

    public GameObject[] tutorialLevels;

    public Transform guideControl;

    public GameObject DragonBonesObjA;
    public GameObject DragonBonesObjB;
    public GameObject DragonBonesObjC;
    public UnityArmatureComponent UnityArmatureA;
    public UnityArmatureComponent UnityArmatureB;
    public UnityArmatureComponent UnityArmatureC;

    public Text sameColorText;

    public Text jumperText;

    public GameObject SkillBtn;

    public GameObject SameColor;

    public GameObject Skillpartcile;

    // 移动教程中玩家需要

    GameObject player;

    Vector3 vel = Vector3.zero;

    Image MusicBtnImage;
    TextMeshProUGUI musicText;
    Image SFXBtnImage;
    TextMeshProUGUI sfxText;

    protected override void Awake()
    {
        base.Awake();

        DragonBonesObjA.SetActive(false);
        DragonBonesObjB.SetActive(false);
        DragonBonesObjC.SetActive(false);
        Skillpartcile.SetActive(false);
        UnityArmatureA = DragonBonesObjA.GetComponent<UnityArmatureComponent>();
        UnityArmatureB = DragonBonesObjB.GetComponent<UnityArmatureComponent>();
        UnityArmatureC = DragonBonesObjC.GetComponent<UnityArmatureComponent>();


        paramNextTrigger = Animator.StringToHash("NextTrigger");

        PauseButton.onClick.AddListener(OnClickPauseButton);
        ResumeButton.onClick.AddListener(OnClickResumeButton);
        GuideOKButton.onClick.AddListener(OnGuideOKButton);
        TrainingGoButton.onClick.AddListener(OnGuideOKButton);
        TutorialFinishButton.onClick.AddListener(FinishTutorial);
        SkipButton.onClick.AddListener(SkipTutorial);
        // Going home from the pause menu counts as a skip and marks the tutorial complete.
        PauseHomeButton.onClick.AddListener(SkipTutorial);

        MusicBtnImage = PauseMusicButton.transform.Find("Image").GetComponent<Image>();
        musicText = PauseMusicButton.transform.Find("Music Btn Text").GetComponent<TextMeshProUGUI>();
        SFXBtnImage = PauseSFXButton.transform.Find("Image").GetComponent<Image>();
        sfxText = PauseSFXButton.transform.Find("SFX Btn Text").GetComponent<TextMeshProUGUI>();
        PauseMusicButton.onClick.AddListener(delegate
        {
            SoundManager.Instance.SetMusicOn(!SoundManager.Instance.MusicOn, false, true);
            SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        });
        PauseSFXButton.onClick.AddListener(delegate
        {
            SoundManager.Instance.SetSFXOn(!SoundManager.Instance.SfxOn);
            SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
        });

        SoundManager.Instance.PlayBackgroundMusicTutorial();

        EventLogManager.SendEventLog(string.Format("{0}", "new_one_tutorial_start"));

        // If tutorialIndex is out of range, every level keeps its scene state.
        if (tutorialLevels != null && tutorialIndex < tutorialLevels.Length)
        {
            for (int i = 0; i < tutorialLevels.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    tutorialLevels[i].SetActive(true);
                }
                else
                {
                    tutorialLevels[i].SetActive(false);
                }
            }
        }

        SkipButton.gameObject.SetActive(false);
        MiveVex.AdManager.Instance.StartLevel("100");
        GameDataManager.Instance.isTutorial = true;
    }

    void OnDestroy()
    {
        // Pause and freeze set timeScale to 0, so it is restored here or the next scene would stay
        // frozen.
        Time.timeScale = 1;
        // The check avoids creating or using SoundManager while it is being torn down.
        if (SoundManager.IsExist())
        {
            SoundManager.Instance.StopBackgroundMusicTutorial();
        }
    }

    void OnEnable()
    {
        // The music and SFX labels are localized, so they are redrawn whenever the language
        // changes.
        LanguageManager.LanguageChanged += SetMusicBtnBySMOption;
        SetMusicBtnBySMOption();
    }

    void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetMusicBtnBySMOption;
    }

    void SetMusicBtnBySMOption()
    {
        SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
    }

    public void SkipTutorial()
    {
        GameDataManager.Instance.isTutorial = false;

        Tutorial.GetTutorial(tutorialIndex).IsComplete = true;

        // Stops every pending MEC coroutine, including the CallDelayed callbacks below, so none
        // run after the scene changes.
        Timing.KillCoroutines();

        EventLogManager.SendEventLog(string.Format("{0}", "new_one_tutorial_skip"));
        GotoMain();
    }


    public void FinishTutorial()
    {
        GameDataManager.Instance.isTutorial = false;

        Tutorial.GetTutorial(tutorialIndex).IsComplete = true;

        EventLogManager.SendEventLog(string.Format("{0}", "new_one_tutorial_complete")); 

        // Only a finished tutorial clears coins; a skip keeps them.
        GameDataManager.Instance.ClearCoin();

        Timing.KillCoroutines();

        GotoMain();
    }

    void GotoMain()
    {
        GameDataManager.Instance.LoadMainScene();
    }

    public void OnFeverHighlighted()
    {
        FeverComponent.Instance.ForceToGaugeFull();
        StopPlayerFromAnim();
    }

    public void OnFeverStarted()
    {
        Debug.Log("OnFeverStart");
        OnGuideOKButton();
    }

    public void OnPlayerCharacterDead(Vector3 deadPosition)
    {
        // Respawns at height 3 at the same forward distance, so a death does not send the player
        // back to the start.
        LevelManager.Instance.TutorialResetCharacter(new Vector3(0, 3, deadPosition.z));
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void OnTriggerLevel(int newAreaIndex, RigidbodyInterface playerRigidbody, GameObject obj)
    {
        this.playerRigidbody = playerRigidbody;
        player = obj;
        // Zone 11 is the skill prompt; it always re-fires and never advances currentTutorialIdx.
        if (newAreaIndex == 11)
        {
            animator.SetTrigger(paramNextTrigger);
            animator.SetInteger("Tutorial", newAreaIndex);
            Skillpartcile.GetComponent<ParticleSystem>().Stop();
            Skillpartcile.SetActive(false);

            // A new listener is added each time the player enters zone 11, so a repeated entry
            // makes one click release the skill more than once.
            skillGuideBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                animator.SetTrigger("Close");
                animator.SetInteger("Tutorial", -1);
                FreezePlayerMoving(false);
                SkillBtn.SetActive(false);
                LevelManager.Instance.CurrentPlayingCharacter.ReleaseSkill(GameDataManager.Instance.userData.selectedCharacterIndex,
                    GameDataManager.Instance.characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum);
            });

            return;
        }

        // Zones that are re-entered or reached out of order never replay an older step.
        if (currentTutorialIdx < newAreaIndex)
        {
            currentTutorialIdx = newAreaIndex;

            Debug.Log(string.Format("paramNextTrigger:{0},currentTutorialIdx:{1}", paramNextTrigger, currentTutorialIdx));
            animator.SetTrigger(paramNextTrigger);
            animator.SetInteger("Tutorial", currentTutorialIdx);
        }
    }

    public void MiveVexControl()
    {
        guideControl.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        // MEC timing runs in real time here, so this delay still fires while timeScale is 0.
        Timing.CallDelayed(2.5f, OnGuideOKButton);
    }

    public void DiffColorContoller()
    {
        Timing.CallDelayed(0.2f, () =>
        {
            reduceHealthAni.enabled = true;
            reduceHealthAni.SetTrigger("reduceHealth");
            DisEnableMono();
        });
    }

    public void SameColorContoller()
    {
        Timing.CallDelayed(0.2f, () =>
        {
            addhealthAni.enabled = true;
            addhealthAni.SetTrigger("addHealth");
            DisEnableMono();
            InGameUICanvasComp.Instance.nengliang.fillAmount = 1;
            Timing.CallDelayed(2f, () =>
            {
            });
        });

    }

    public void JumpController()
    {
        DisEnableMono();
        // The rigidbody is put to sleep so it stays still while its scripts are off; EnableMono
        // wakes it.
        player.GetComponent<Rigidbody>().Sleep();
        Timing.CallDelayed(2f, () =>
        {
            jumperText.text = "完美落地加分";
        });
    }

    public void StopPlayerFromAnim()
    {
        FreezePlayerMoving(true);
    }

    public void ResumePlayerFromAnim()
    {
        FreezePlayerMoving(false);
    }

    public void ResumePlayerAndInitFever()
    {
        FreezePlayerMoving(false);
        FeverComponent.Instance.InitFeverGuageAmount();
    }

    public void IsControlGuideON()
    {
        animator.SetBool("IsGuide", true);
    }

    public void BeginTutorial4WithGuideOff()
    {
        animator.SetBool("IsGuide", false);
        StopPlayerFromAnim();
    }

    bool isPlayerFreezed = false;

    public void FreezePlayerMoving(bool isRequesetFreeze)
    {
        // Repeated requests are ignored, so the blur and timeScale only change when the state
        // flips.
        if (isPlayerFreezed == isRequesetFreeze)
        {
            return;
        }

        isPlayerFreezed = isRequesetFreeze;
        if (isPlayerFreezed)
        {
            CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;
            Time.timeScale = 0;
        }
        else
        {
            CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = false;
            Time.timeScale = 1f;
        }
    }
    public void DisEnableMono()
    {
        if (player != null)
        {
           CameraBehavior.Instance.updateState = CameraBehavior.UpdateState.NULL;
            var a = player.GetComponents<MonoBehaviour>();
            // The velocity is stored so OnGuideOKButton can restore it after EnableMono; a second
            // call before then overwrites it with zero.
            vel = player.GetComponent<Rigidbody>().velocity;
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            for (int i = 0; i < a.Length; i++)
            {
                Debug.Log(a[i].name);
                // This disables every MonoBehaviour on the player, including the control and
                // movement scripts.
                a[i].enabled = false;
            }
        }
    }
    public void EnableMono()
    {
        if (player != null)
        {
             CameraBehavior.Instance.updateState = CameraBehavior.UpdateState.ON_FIXEDUPDATE;
            var a = player.GetComponents<MonoBehaviour>();
            for (int i = 0; i < a.Length; i++)
            {
                Debug.Log(a[i].name);
                a[i].enabled = true;
            }
            if (player.GetComponent<Rigidbody>().IsSleeping())
            {
                player.GetComponent<Rigidbody>().WakeUp();
            }
        }
    }
    public void OnGuideOKButton()
    {
        if (SameColor.activeSelf)
        {
            SkillBtn.SetActive(true);
            // A listener is added on every OK while SameColor is showing, so the handlers pile up.
            SkillBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                SkillBtn.SetActive(false);
                LevelManager.Instance.CurrentPlayingCharacter.ReleaseSkill(GameDataManager.Instance.userData.selectedCharacterIndex,
                    GameDataManager.Instance.characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum);
            });
        }
        // Steps 2, 3 and 5 are the ones whose prompts called DisEnableMono, so the player scripts
        // and velocity are brought back only there.
        if(currentTutorialIdx == 2 || currentTutorialIdx == 3 || currentTutorialIdx == 5)
        {
            EnableMono();
            player.GetComponent<Rigidbody>().velocity = vel;
        }
        FreezePlayerMoving(false);
        animator.SetTrigger("Close");
        animator.SetInteger("Tutorial", -1);
        if(currentTutorialIdx == 3)
        {
            // The 0.1 second delay lets the Close animation start before the skill particles show.
            Timing.CallDelayed(0.1f, () =>
            {
                Skillpartcile.SetActive(true);
                Skillpartcile.GetComponent<ParticleSystem>().Play(true);
            });
        }
    }

    public void OnClickPauseButton()
    {
        animator.SetBool("IsPause", true);
        FreezePlayerMoving(true);
    }

    public void OnClickResumeButton()
    {
        FreezePlayerMoving(false);
        animator.SetBool("IsPause", false);
    }
}
