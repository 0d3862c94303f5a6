/*
 * Drives the in-run HUD: the distance readout and progress slider, combo banners with milestone
 * animations, fading popups for artifacts, ad boxes and trick grades, and the coin total with its
 * target bar. Popup fades run as MovementEffects coroutines under one shared tag, so each new
 * popup kills the previous one and hides every popup group before fading its own in. Coin and
 * combo events also write per-level mission records (perfect count, best combo, highest gold)
 * through MissionQuest and save them. The coin total shown is the raw coin count plus combo
 * milestone bonuses plus a weighted score from those mission records.
 */
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MiveVex;
using MiveVex.Achievement;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// Singleton HUD controller; the other game systems reach it through Instance to push score, combo,
/// coin and trick events.
/// </summary>
public class InGameUICanvasComp : Singleton<InGameUICanvasComp>
{
    public TextMeshProUGUI score;
    public Slider DistanceSlider;

    [Space()]
    public GameObject ComboPanel;
    public CanvasGroup ComboCanvasGroup;
    private Animator ComboAnimator;

    public TextMeshProUGUI comboText;
    public TextMeshProUGUI comboCountText;
    public TextMeshProUGUI comboMultiplierText;

    // Multiplier
    public Text coin;

    [Space()]
    public CanvasGroup ArtifactCanvasGroup;
    public Animator ArtifactAnimator;

    [Space()]
    public CanvasGroup AdBoxCanvasGroup;
    public Animator AdBoxAnimator;
    public TextMeshProUGUI AdBoxText;

    [Space()]
    public CanvasGroup MissionCompleteCanvasGroup;
    public Animator MissionAnimator;
    public TextMeshProUGUI MissionLevelText;

    [Space()]
    public CanvasGroup SkillInfoCanvasGroup;
    public Animator SkillInfoAnimator;
    public TextMeshProUGUI ColorText;
    public TextMeshProUGUI OppsText;
    public TextMeshProUGUI GoodText;
    public TextMeshProUGUI GreatText;
    public TextMeshProUGUI PerfectText;

    /// <summary>
    /// Seconds for each fade-in and fade-out of every popup; each popup also holds at full for one
    /// second in between, so a popup lasts about two seconds.
    /// </summary>
    private float fadeInTime = 0.5f;
    private float fadeOutTime = 0.5f;

    private StringBuilder strBuilder;
    private int prevMultiplier;

    protected DataManagerBase dataManager;

    /// <summary>
    /// Shared coroutine tag: killing it cancels whichever popup or combo fade is running, and
    /// OnDisable kills it as well.
    /// </summary>
    private const string CoroutineTag = "InGamePopup";

    private float finishDistance = 0;
    private bool isInfinityMode = false;

    // animation
    MovementEffects.CoroutineHandle _coCoinAddHandler;


    public Image nengliang;
    public Text Armor;        //标题
    public Text AimsText;     //目标分
    public Text RewardText;   //奖励钻石

    public Image Fill;        //分数条
    public RectTransform ReachTheGoal; //超过目标的时候的那个表情
    public Image LightBack; //超过目标的时候，背景板光闪一下

    public GameObject Conventional; //常规模式需要去除的东西
    public GameObject CoinImage; //常规模式需要去除的东西

    public Text TaskDescription; //任务描述文本
    public GameObject image_1; //分数背景框    //常规的为对号，无限的为分数才显示

    public GameObject image_2; //任务描述的
    public Animator animator; //任务描述的动画触发
    public Animator Lightanimator;


    /// <summary>
    /// Coin total recorded whenever UpdateCoin takes its non-doubling branch; coins gained beyond
    /// it are counted twice while the doubling branch applies.
    /// </summary>
    public int resurrectionScore = 0;
    /// <summary>
    /// Running bonus from combo milestones, added to every coin total; each milestone n adds
    /// n(n+1)/2, so 5 adds 15 and 10 adds 55.
    /// </summary>
    public int ComboTableScore = 0;

    public DragonBones.UnityArmatureComponent DragonBonesAnim;

    /// <summary>
    /// Weights that turn mission counters into coins in UpdateCoin: perfect flips times perfect,
    /// 360 turns times Overturn360, best combo times Combo.
    /// </summary>
    public int basics = 1;
    public int perfect = 100;
    public int Overturn360 = 10;
    public int Combo = 20;

    public Text levelTestText;
    public Text distanceText;
    private int levelTestIndex;
    private int railIndex;
    public Text railText;
    private int tutorialChangeColorCount;

    /// <summary>
    /// The counter only advances while a text is assigned, so with no text it stays at zero.
    /// </summary>
    public void AddlevelTestIndex()
    {
        if (levelTestText != null)
        {
            levelTestIndex++;
            levelTestText.text = levelTestIndex.ToString();
        }
    }

    public void AddRailIndex()
    {
        if (railText != null)
        {
            railIndex++;
            railText.text = railIndex.ToString();
        }
    }

    /// <summary>
    /// Chooses the data source before base.Awake; the full game manager is used when it exists,
    /// otherwise the scene test manager, and ComboUpdate and UpdateCombo read coin and multiplier
    /// data from it.
    /// </summary>
    protected override void Awake()
    {
        if (GameDataManager.IsExist())
        {
            dataManager = GameDataManager.Instance;
        }
        else
        {
            dataManager = SceneTestGameDataManager.Instance;
        }
        base.Awake();

        strBuilder = new StringBuilder();

        ComboAnimator = ComboPanel.GetComponent<Animator>();

        if (Armor != null)//标题
        {
            Armor.text =GameDataManager.Instance.characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].AllDefense.ToString();
        }
        // The tutorial scene skips all mode setup; infinity levels hide the coin and task UI and
        // publish a task after a delay, while normal levels fill the target score and diamond
        // reward from the level table.
        if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
        {
            if (GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)  //常规
            {
                Conventional.SetActive(false);
                coin.gameObject.SetActive(false);
                CoinImage.gameObject.SetActive(false);
                TaskDescription.gameObject.SetActive(false);
                image_1.gameObject.SetActive(false);
                image_2.gameObject.SetActive(false);

                StartCoroutine(tassssk());
            }
            else
            {
                AimsText.text=TableManager.Instance.LevelConfiguration(GameDataManager.Instance.GetCurrLevel()).score.ToString(); //当前模式的目标分
                RewardText.text = TableManager.Instance.LevelConfiguration(GameDataManager.Instance.GetCurrLevel()).diamond.ToString();//奖励
                image_2.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Waits six seconds after Awake and then asks MissionQuest for a new task; only started in
    /// infinity mode.
    /// </summary>
    IEnumerator tassssk()
    {
        yield return new WaitForSeconds(6);
        MissionQuest.Instance.PublishNewTask();
    }
    /// <summary>
    /// Popups start hidden. Outside the tutorial the finish distance and mode come from the spawner
    /// in the scene; with no spawner the level runs as infinity mode with a 1500 fallback distance.
    /// </summary>
    void Start()
    {
        HideAllPopup();
       if (!LevelManager.Instance.IsTutorial)
        {
            SRunnerSpawner tmp = (SRunnerSpawner)FindObjectOfType(typeof(SRunnerSpawner));
            if (tmp != null)
            {
                finishDistance = tmp.DistanceToEnd;
                isInfinityMode = tmp.isInfinityMode;
            }
            else
            {
                finishDistance = 1500;
                isInfinityMode = true;
            }
        }
        score.text = "0m";

        if (LevelManager.IsExist()) LevelManager.Instance.ShowMaintainedData();
        else coin.text = "0";
    }


    /// <summary>
    /// Tutorial hides the slider and leaves the text alone; infinity mode shows plain meters and
    /// hides the slider; otherwise progress is shown against finishDistance.
    /// </summary>
    public void UpdateScore(int scoreValue)
    {
       if (LevelManager.Instance.IsTutorial)
        {
            DistanceSlider.gameObject.SetActive(false);
            return;
        }
        if (isInfinityMode)
        {
           
            score.text = string.Format("{0}m", scoreValue);
            DistanceSlider.gameObject.SetActive(false);
            return;
        }

        // At or past the finish the text reads 100% and the slider is pinned full.
        if (scoreValue >= finishDistance)
        {
            float dis = 100;
            score.text = string.Format("{0}%", (int)dis);
            DistanceSlider.gameObject.SetActive(true);
            DistanceSlider.value = 1f;
        }
        else
        {
            // Example: 300 of 1500 gives slider 0.2 and text "300/1500m ".
            float per = (float)scoreValue / finishDistance;
            score.text = string.Format("{0}/{1}m ", scoreValue, finishDistance);
            DistanceSlider.gameObject.SetActive(true);
            DistanceSlider.value = per;
        }
        
    }

    /// <summary>
    /// The coin display is refreshed first on every combo event, including combo resets.
    /// </summary>
    public void UpdateCombo(int comboValue)
    {

      UpdateCoin(dataManager.ingameTotalCoin, dataManager.coinMultiplier);

        // Zero or one hit hides the combo banner at once without touching any other popup.
        if (comboValue <= 1)
        {
            ComboCanvasGroup.alpha = 0;
            return;
        }

        // Restarting under the shared tag cancels any running popup fade as well as an earlier
        // combo fade.
        Timing.KillCoroutines(CoroutineTag);
        Timing.RunCoroutine(ComboUpdate(comboValue), CoroutineTag);
    }

    public void ObtainArtifact()
    {
        Timing.KillCoroutines(CoroutineTag);
        HideAllPopup();

        ArtifactAnimator.SetTrigger("On");
        Timing.RunCoroutine(OpenPopup(ArtifactCanvasGroup), CoroutineTag);
    }

    /// <summary>
    /// Shows the ad-box popup labelled by box type; a type not listed in the switch keeps the label
    /// from the last call.
    /// </summary>
    public void ObtainAdBox(AdBox.AdBoxType adbox)
    {
        Timing.KillCoroutines(CoroutineTag);
        HideAllPopup();

        AdBoxAnimator.SetTrigger("On");
        switch (adbox)
        {
            case AdBox.AdBoxType.None:
                AdBoxText.text = "稀有!";
                break;
            case AdBox.AdBoxType.Min30:
                AdBoxText.text = "精英!";
                break;
            case AdBox.AdBoxType.Min120:
                AdBoxText.text = "史诗!";
                break;
            case AdBox.AdBoxType.Min360:
                AdBoxText.text = "传说!";
                break;
        }
        Timing.RunCoroutine(OpenPopup(AdBoxCanvasGroup), CoroutineTag);
    }

    public void MissionComplete(SnowRunAchievement sra)
    {
    }

    /// <summary>
    /// Shows exactly one grade text in the skill popup; the five texts are all switched off first
    /// so earlier grades or a color notice never linger.
    /// </summary>
    public void ShowSkillInfo(SnowBoardPlayer.TrickType type)
    {
        Timing.KillCoroutines(CoroutineTag);
        HideAllPopup();

        SkillInfoAnimator.SetTrigger("On");
        OppsText.gameObject.SetActive(false);
        GoodText.gameObject.SetActive(false);
        GreatText.gameObject.SetActive(false);
        PerfectText.gameObject.SetActive(false);
        ColorText.gameObject.SetActive(false);
        switch (type)
        {
            case SnowBoardPlayer.TrickType.OPPS:
                OppsText.gameObject.SetActive(true);
                break;
            case SnowBoardPlayer.TrickType.GOOD:
                Debug.Log("优良");
                GoodText.gameObject.SetActive(true);
                break;
            case SnowBoardPlayer.TrickType.GREAT:
                Debug.Log("漂亮");
                GreatText.gameObject.SetActive(true);
                break;
            // A perfect flip also counts toward the achievement, and outside the tutorial scene
            // raises this level's perfect counter, which UpdateCoin weights by perfect.
            case SnowBoardPlayer.TrickType.PERFECT:
                clsUserAchievement.PerfectFlip(1);
                if(SceneManager.GetActiveScene().name != "Tutorial-Arctic")
                {
                    // The record is saved straight after the increment so the count outlives the
                    // run.
                    MissionQuestPlayerPrefs miss = MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel());//完美翻转
                    miss.fallground++;
                    miss.save();
                    MissionQuest.Instance.Collect(3, 1);
                    Debug.Log("完美，累计完美次数为："+ clsUserAchievement.PerfectFlip(0) + "当前关卡id为："+ miss.id +" 当前关卡完美总次数为："+ miss.fallground);
                }

                PerfectText.gameObject.SetActive(true);
                break;
        }
        Timing.RunCoroutine(OpenPopup(SkillInfoCanvasGroup), CoroutineTag);
    }

    /// <summary>
    /// 改变board颜色显示
    /// </summary>
    /// <param name="color"></param>
    public void ShowColorChange(Color? color = null)
    {
        // Reuses the skill popup to show only the color notice; the scale reset undoes any earlier
        // scaling of the text.
        ColorText.transform.localScale = Vector3.one;
        Timing.KillCoroutines(CoroutineTag);
        HideAllPopup();

        SkillInfoAnimator.SetTrigger("On");
        OppsText.gameObject.SetActive(false);
        GoodText.gameObject.SetActive(false);
        GreatText.gameObject.SetActive(false);
        PerfectText.gameObject.SetActive(false);
        ColorText.gameObject.SetActive(true);

        MissionQuest.Instance.Collect(7, 1);

        GameDataManager.Instance.ShakeIphone(30);

        // With no color given, the text keeps the color from the previous call.
        if (color != null)
        {
                ColorText.color = color.Value;
        }
        // Until every tutorial step is complete, the new color is also copied to the child image,
        // stored in DataManager.CurrColor and played through that image's animator; the counter
        // tracks how many such changes happened.
        if (!Tutorial.IsAllComplete())
        {
            if (color != null && ColorText.transform.Find("Image") != null)
            {
                    tutorialChangeColorCount += 1;

                    ColorText.transform.Find("Image").GetComponent<Image>().color = color.Value;
                    DataManager.Instance.CurrColor = color.Value;
                    ColorText.transform.Find("Image").GetComponent<Animator>().enabled = true;
                    ColorText.transform.Find("Image").GetComponent<Animator>().SetTrigger("isTrigger");
            }
        }
        Timing.RunCoroutine(OpenPopup(SkillInfoCanvasGroup), CoroutineTag);
    }

    /// <summary>
    /// Each time the canvas is enabled, every popup starts fully transparent.
    /// </summary>
    void OnEnable()
    {
        HideAllPopup();
    }

    /// <summary>
    /// Only alpha is reset; running fades are not stopped here, so callers kill the tag first when
    /// they need that.
    /// </summary>
    private void HideAllPopup()
    {
        ComboCanvasGroup.alpha = 0;
        ArtifactCanvasGroup.alpha = 0;
        AdBoxCanvasGroup.alpha = 0;
        MissionCompleteCanvasGroup.alpha = 0;
        SkillInfoCanvasGroup.alpha = 0;
    }

    /// <summary>
    /// Stops fades so none keeps writing alpha after the canvas is disabled.
    /// </summary>
    public void OnDisable()
    {
        Timing.KillCoroutines(CoroutineTag);
    }

    //Combo
    private IEnumerator<float> ComboUpdate(int comboValue)
    {
        // Milestones 5, 10, 20, 35, 50 and 100 skip the text banner and its fade and play a
        // DragonBones animation instead.
        bool isComboHit = false;

        if (comboValue == 5 || comboValue == 10 || comboValue == 20 || comboValue == 35 || comboValue == 50 || comboValue == 100)
        {
            isComboHit = true;
        }

        HideAllPopup();

        prevMultiplier = dataManager.coinMultiplier;

        if (!isComboHit)
        {
            ComboCanvasGroup.alpha = 1;
            ComboAnimator.SetTrigger("On");

            //Text combo multiplier
            comboMultiplierText.text = "";

            // The checks run in order and the last one that matches wins: 2 gives COMBO!, 12 gives
            // GREAT!, 40 gives INCREDIBLE!. Milestone values never reach here.
            if (comboValue < 3)
            {
                comboText.text = "COMBO!";
                comboCountText.color = MiveVexUtil.ConvertColor("FFFC8BFF");
            }
            if (comboValue >= 3)
            {
                comboText.text = "NICE!";
                comboCountText.color = MiveVexUtil.ConvertColor("FF9C00FF");
            }
            if (comboValue >= 5)
            {
                comboText.text = "GOOD!";
                comboCountText.color = MiveVexUtil.ConvertColor("01EBB7FF");
            }
            if (comboValue >= 10)
            {
                comboText.text = "GREAT!";
                comboCountText.color = MiveVexUtil.ConvertColor("FF007EFF");
            }
            if (comboValue >= 15)
            {
                comboText.text = "EXCELLENT!";
                comboCountText.color = MiveVexUtil.ConvertColor("A800FFFF");
            }
            if (comboValue >= 30)
            {
                comboText.text = "INCREDIBLE!";
                comboCountText.color = MiveVexUtil.ConvertColor("282828FF");
            }

            comboCountText.text = string.Format("{0}", comboValue);
        }
        Debug.Log("当前连击数为：" + comboValue);
        if(SceneManager.GetActiveScene().name != "Tutorial-Arctic")
        {
            // Milestone bonuses are added to ComboTableScore, which every later UpdateCoin
            // includes.
            switch (comboValue)
            {
                case 5:
                    ComboTableScore += 15;
                    DragonBonesAnim.animation.Play("newAnimation_5", 1);
                    break;
                case 10:
                    ComboTableScore += 55;
                    DragonBonesAnim.animation.Play("newAnimation_10", 1);
                    break;
                case 20:
                    ComboTableScore += 210;
                    DragonBonesAnim.animation.Play("newAnimation_20", 1);
                    break;
                case 35:
                    ComboTableScore += 630;
                    DragonBonesAnim.animation.Play("newAnimation_35", 1);
                    break;
                case 50:
                    ComboTableScore += 1275;
                    DragonBonesAnim.animation.Play("newAnimation_50", 1);
                    break;
                case 100:
                    ComboTableScore += 5050;
                    DragonBonesAnim.animation.Play("newAnimation_100", 1);
                    break;
            }
            // Keeps only the best combo of the level and saves only when it improves; UpdateCoin
            // weights this value by Combo.
            MissionQuestPlayerPrefs miss = MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel());
            if (miss.Combonumber < comboValue)
            {
                miss.Combonumber = comboValue;
                miss.save();
            }
            MissionQuest.Instance.Collect(2, comboValue);

        } 
        // Achievement progress is reported in every scene, including the tutorial.
        clsUserAchievement.Combo(comboValue);

        float fadeInStartTime = Time.time;
        //Fade In
        if (!isComboHit)
        {
            // Lerp runs from the current alpha toward 1 with t growing from 0 to 1 over
            // fadeInTime, so the curve eases toward full.
            while (fadeInStartTime + fadeInTime > Time.time)
            {
                ComboCanvasGroup.alpha = Mathf.Lerp(ComboCanvasGroup.alpha, 1, (Time.time - fadeInStartTime) / fadeInTime);
                yield return Timing.WaitForOneFrame;
            }

            yield return Timing.WaitForSeconds(1f);

            float fadeOutStartTime = Time.time;
            while (fadeOutStartTime + fadeOutTime > Time.time)
            {
                ComboCanvasGroup.alpha = Mathf.Lerp(ComboCanvasGroup.alpha, 0, (Time.time - fadeOutStartTime) / fadeOutTime);
                yield return Timing.WaitForOneFrame;
            }

            // Alpha is forced to zero because the last frame of the loop can stop with t below 1.
            ComboCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Fades a group in, holds it one second, then fades it out; an earlier kill under the shared
    /// tag stops it partway.
    /// </summary>
    private IEnumerator<float> OpenPopup(CanvasGroup group)
    {
        float fadeInStartTime = Time.time;
        //Fade In
        while (fadeInStartTime + fadeInTime > Time.time)
        {
            group.alpha = Mathf.Lerp(group.alpha, 1, (Time.time - fadeInStartTime) / fadeInTime);
            yield return Timing.WaitForOneFrame;
        }

        yield return Timing.WaitForSeconds(1f);

        float fadeOutStartTime = Time.time;
        while (fadeOutStartTime + fadeOutTime > Time.time)
        {
            group.alpha = Mathf.Lerp(group.alpha, 0, (Time.time - fadeOutStartTime) / fadeOutTime);
            yield return Timing.WaitForOneFrame;
        }
    }

    /// <summary>
    /// 计算金币
    /// </summary>
    /// <param name="totalCoin"></param>
    /// <param name="multiplier"></param>
    public void UpdateCoin(int totalCoin, int multiplier = 1)
    {
        // Reports the raw coin total to the mission system before any bonuses are added.
        MissionQuest.Instance.Collect(1, totalCoin);
        string strTotalCoin;

        int multiplierSpriteNo = 0;
        // Maps a multiplier to a sprite index in the text's sprite asset (2→0, 3→1, 4→2, 5→3,
        // 10→4); any other value shows no icon.
        switch (multiplier)
        {
            case 2:
                multiplierSpriteNo = 0;
                break;
            case 3:
                multiplierSpriteNo = 1;
                break;
            case 4:
                multiplierSpriteNo = 2;
                break;
            case 5:
                multiplierSpriteNo = 3;
                break;
            case 10:
                multiplierSpriteNo = 4;
                break;
            default:
                multiplierSpriteNo = -1;
                break;
        }


        MissionQuestPlayerPrefs miss = MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel());

        // Example: 2 perfect flips, 1 turn and a best combo of 5 give 2×100 + 1×10 + 5×20 = 310.
        int levelCoin = miss.fallground * perfect+ miss.Overturn360 * Overturn360+ miss.Combonumber * Combo;

        int temp;


        // While isFirstDie is false in a non-infinity level, coins beyond resurrectionScore count
        // twice: total 300, resurrectionScore 100, combo bonus 15 and levelCoin 0 give 200×2 + 100
        // + 15 = 515.
        if (LevelManager.Instance.dataManager.isFirstDie == false && GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode == false)    //第一次的时候
        {
            temp = (totalCoin - resurrectionScore) * 2 + resurrectionScore + ComboTableScore + levelCoin;
        }
        else
        {
            // Otherwise the total is recorded as the new baseline for any later doubling.
            resurrectionScore = totalCoin;
            temp = totalCoin + ComboTableScore + levelCoin;
        }


        // Without a multiplier icon the total is comma formatted; with one it is drawn as the
        // sprite tag and then the number with group separators.
        if (multiplierSpriteNo == -1)
        {
            strTotalCoin= MiveVexUtil.NumericFormatCommaString(temp);
        }
        else
        {
            strTotalCoin = string.Format("<sprite={1}> {0:n0}", temp, multiplierSpriteNo);
        }

        coin.text = strTotalCoin;
        clsUserAchievement.NumberOfGoldCOINS(temp);

        if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
        {
            if (!GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)
            {
                // Fill is the shown total over the level's target score; it reaches 1 once the
                // target is met.
                Fill.fillAmount = (float)(temp) / (float)(TableManager.Instance.LevelConfiguration(GameDataManager.Instance.GetCurrLevel()).score);

                // Active ReachTheGoal marks the goal as already celebrated, and CoinTaskComplete
                // activates it, so the celebration plays once.
                if (Fill.fillAmount >= 1 && !ReachTheGoal.gameObject.activeSelf)
                {
                    CoinTaskComplete();
                }
            }

            // The mission gold keeps the highest total shown in this level.
            miss.goldcoin = Mathf.Max(miss.goldcoin, temp);
            miss.save();
        }

    }

    /// <summary>
    /// Plays the goal-reached effect: the goal image appears large near the bottom, then shrinks
    /// and slides into place while the background light flashes in and out.
    /// </summary>
    public void CoinTaskComplete(System.Action callBack = null)
    {
        ReachTheGoal.anchoredPosition3D = new Vector3(0, -600, 0);
        ReachTheGoal.transform.localScale = new Vector3(5, 5, 5);
        ReachTheGoal.gameObject.SetActive(true);

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LevelTaskComplete, Vector3.zero);

        // Each step starts from the previous tween's OnComplete, so the callback runs about 2.2
        // seconds later (0.5 + 0.7 + 1).
        ReachTheGoal.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), .5f).SetEase(Ease.InOutBack).OnComplete(delegate ()
        {
            ReachTheGoal.DOLocalMove(new Vector3(-187.04f, -5, 0), 0.25f).SetEase(Ease.OutQuad);
            ReachTheGoal.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.Linear);
            LightBack.DOColor(new Color(1, 1, 1, 1), 0.7f).SetEase(Ease.InOutBack).OnComplete(delegate ()
            {
                LightBack.DOColor(new Color(1, 1, 1, 0), 1f).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                    callBack?.Invoke();
                });
            });
        });
    }

    /// <summary>
    /// Any running coin-add coroutine is stopped before the total is redrawn.
    /// </summary>
    public void UpdateCoin(int prevTotalCoin, int totalCoin, int multiplier)
    {
        // Text Color Manipulation
        Color newColor = Color.yellow;
        bool isHigher = GameDataManager.Instance.LargerOrEqualsThan(prevTotalCoin.ToString());
        if (!isHigher)
        {
            ColorUtility.TryParseHtmlString("#43c4db", out newColor);
        }

        if (_coCoinAddHandler != null)
        {
            if(_coCoinAddHandler.IsRunning)
                Timing.KillCoroutines(_coCoinAddHandler);
        }

        // Finishes through the two-argument overload, which does the formatting, mission updates
        // and goal check.
        UpdateCoin(totalCoin, multiplier);
    }


    public void UpdatePowerBar(float power, float maxPower)
    {

    }
}
