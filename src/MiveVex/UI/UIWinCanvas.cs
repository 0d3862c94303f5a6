/*
 * Drives the end-of-run reward screen. Win turns the finished run into coin, jewel, score and
 * experience figures, fills the result texts and starts the experience-bar animation. Every child
 * button is wired in Awake to OnBtnClick, which picks an action from the button's name. The reward
 * buttons start HomeLevel, which pays the jewels and coins that Win stored in Juwel and Cion and
 * then raises a synthetic "Home Btn" click to go back to the main scene. Child lookups go through
 * GetChildByName, which caches Panel's transforms on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiveVex.Achievement;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI
{
    public class UIWinCanvas : DataManagerAccessClassParent
    {
        [Header("新界面")]
        /// <summary>可变星星（现在没用）</summary>
        public List<GameObject> starBigList;
        /// <summary>星星=</summary>
        public List<GameObject> starList;
        /// <summary>字体（现在没用）</summary>
        public List<Text> TextstartList;

        /// <summary>
        /// Awake parks this panel 1200 units above its rest position, and Win tweens it to local
        /// zero in 0.15 seconds.
        /// </summary>
        public RectTransform RewardScreen;
        /// <summary>金币数文本</summary>
        public Text Ciontext;
        /// <summary>奖励金币文本</summary>
        public Text Ciontext_1;
        /// <summary>收集钻石</summary>
        public Text icontext;

        public GameObject caidai;

        /// <summary>空奖励物体图片字段</summary>
        public Image _newArtifactImage;
        public GameObject skateboardDraw;
        public GameObject coinLuckDraw;

        public RectTransform CoinDestination;

        public Slider slider;
        public GameObject Buttonlayout;
        public GameObject BonusBtn;

        [Header("经验条和等级")]
        public Text Level;
        public Image Exp;

        public GameObject Panel;

        /// <summary>
        /// Coin reward set by Win and paid by HomeLevel, which multiplies it by the ad multiplier
        /// and Double.
        /// </summary>
        public int Cion;
        /// <summary>
        /// Jewel reward. In normal mode Win assigns it only when the in-game fill is full, so
        /// otherwise it keeps whatever value it already held.
        /// </summary>
        public int Juwel;
        /// <summary>
        /// Extra coin multiplier applied in HomeLevel; it starts at 1.
        /// </summary>
        public int Double = 1;

        public MyCoinEffect ce;

        protected override void Awake()
        {
            base.Awake();
            RewardScreen.anchoredPosition3D = new Vector3(0, 1200, 0);

            // Passing true includes inactive buttons, so buttons that are shown later also get a
            // listener.
            var btns = transform.GetComponentsInChildren<Button>(true);
            foreach (var item in btns)
            {
                // The foreach variable is a fresh capture on each iteration, so each listener
                // passes its own button to OnBtnClick.
                item.onClick.AddListener(() => OnBtnClick(item));
            }
        }

        private void Update()
        {
            // Keyboard shortcuts that play the coin effect (C) or a 20-jewel effect (V).
            if (Input.GetKeyDown(KeyCode.C))
            {
                ce.ShowGoldUICoinEffect();
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                ce.ShowMainUIJewelEffect(20);
            }
        }
        void OnApplicationFocus(bool focus)
        {
            Debug.Log("___________________________________________OnApplicationFocus__游戏状态：" + focus);

            // Only regaining focus resets time scale to 1; losing focus leaves it as it is.
            if (focus)
            {
                Time.timeScale = 1.0f;
            }
        }

        /// <summary>
        /// Plays the coin effect for true and a 20-jewel effect for false.
        /// </summary>
        public void testCoinAnim(bool x)
        {
            if (x)
            {
                ce.ShowGoldUICoinEffect();
            }
            else
            {
                ce.ShowMainUIJewelEffect(20);
            }
        }


        /// <summary>
        /// id is the level id used for table lookups; cion is the run's score, which feeds only the
        /// displayed points and not the coin reward.
        /// </summary>
        public void Win(int id,int cion) 
        {
            Singleton<AdManager>.Instance.ShowInter();

            // The part of the score above resurrectionScore is doubled. For example, cion 100 with
            // resurrectionScore 30 becomes 70 * 2 + 30 = 170.
            cion = (cion - Singleton<InGameUICanvasComp>.Instance.resurrectionScore) * 2 + Singleton<InGameUICanvasComp>.Instance.resurrectionScore;

            // The ad buttons' animators are switched on only after the slide-in tween completes.
            RewardScreen.DOLocalMove(Vector3.zero, 0.15f).OnComplete(() =>
            {
                GetChildByName("ADBtn").GetComponent<Animator>().enabled = true;
                GetChildByName("ADBtn_3").GetComponent<Animator>().enabled = true;
            });


            //关卡结算后(Win)
            Singleton<GameDataManager>.Instance.isGameOver = true;
            Singleton<GameDataManager>.Instance.ClearFullLevelBoard();

            Singleton<AdManager>.Instance.UploadRankInfo(Singleton<DataManager>.Instance.GetPlayerName(), "level"
                , Singleton<GameDataManager>.Instance.GetCurrLevel());
            
            // Fraction of the goal distance covered. The float casts prevent integer division, so
            // 300 of 600 gives 0.5. This value scales coins, experience and the choice of sound.
            float rate = (float) dataManager.GetDistance()/
                         (float) Singleton<GameDataManager>.Instance.GetCurrChapterLevel().goalDistance;
            
            // Endless mode pays from the MissionQuest endless values and hides the raffle. Normal
            // mode pays from the level table and advances the raffle.
            if (Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode)
            {
                // Chapter level -1 holds the endless-mode record. It is overwritten with this
                // run's distance only when that distance is greater.
                if (dataManager.GetDistance() > Singleton<GameDataManager>.Instance.GetChapterLevel(-1).highDistance)
                {
                    Singleton<GameDataManager>.Instance.GetChapterLevel(-1).highDistance = dataManager.GetDistance();
                }
                Singleton<GameDataManager>.Instance.SaveInfinity();
                int dis = dataManager.GetDistance();
                Singleton<AdManager>.Instance.UploadRankInfo(
                    Singleton<DataManager>.Instance.GetPlayerName()
                    , "distance", dis);
                GetChildByName("RaffleBtn").SetActive(false);
                Juwel = MissionQuest.Instance.GetEndlessModeJewel;
                GetChildByName("Juwel Text_wujin").GetComponent<Text>().text = Singleton<GameDataManager>.Instance.SetCoinString(Juwel.ToString());
                Singleton<GameDataManager>.Instance.SaveInfinity();
                // Coins = ceil(endless coin * total multiplier * (1 + skill / 100)). For example,
                // 100 * 1.5 * 1.2 = 180.
                Cion = Mathf.CeilToInt(MissionQuest.Instance.GetEndlessModeCoin
                    * Singleton<DataManager>.Instance.CoinAdditionTotalMultiplier()
                    * (1 + Singleton<GameDataManager>.Instance.characterArray[0].SecondSkillNum / 100f));

                Debug.Log($"无尽模式下当前关卡配置表金币为{MissionQuest.Instance.GetEndlessModeCoin}" +
                    $" 金币加成总倍率为：{Singleton<DataManager>.Instance.CoinAdditionTotalMultiplier()}" + $" 人物金币技能加成值为：{1+ Singleton<GameDataManager>.Instance.characterArray[0].SecondSkillNum / 100f}" +
                    $"当前金币总值为:{Cion}");

            }
            else
            {

                GetChildByName("RaffleBtn").SetActive(true);
                // Raffle progress is kept in PlayerPrefs across runs. Each normal-mode result adds
                // 0.1, and this method never resets it.
                if (!PlayerPrefs.HasKey("Multiple_Lottery"))
                {
                    PlayerPrefs.SetFloat("Multiple_Lottery", 0);
                }
                PlayerPrefs.SetFloat("Multiple_Lottery", PlayerPrefs.GetFloat("Multiple_Lottery") + 0.1f);
                // The raffle progress is shown as the fill of the Raffle image.
                GetChildByName("Raffle").GetComponent<Image>().fillAmount = PlayerPrefs.GetFloat("Multiple_Lottery");

                // When progress reaches 1, the raffle ADBtn replaces the triple-reward ADBtn_3.
                // Below 1, only ADBtn_3 is shown.
                if (PlayerPrefs.GetFloat("Multiple_Lottery") >= 1)
                {
                    GetChildByName("ADBtn").SetActive(true);
                    GetChildByName("ADBtn_3").SetActive(false);
                }else {
                    GetChildByName("ADBtn").SetActive(false);
                    GetChildByName("ADBtn_3").SetActive(true);
                }

                // Coins = ceil(gold * multiplier * (1 + skill / 100) * (0.5 when rate < 1) *
                // rate), with rate not capped. For example, gold 200, multiplier 1, skill 0 and
                // rate 0.5 give 50, while rate 1.2 gives 240.
                Cion = Mathf.CeilToInt
                (Singleton<TableManager>.Instance.LevelConfiguration(id).gold
                 * Singleton<DataManager>.Instance.CoinAdditionTotalMultiplier()
                 *(1+Singleton<GameDataManager>.Instance.characterArray[0].SecondSkillNum/100f)
                 * (rate >= 1 ? 1 : 0.5f)
                 *rate);


                Debug.Log($"普通模式当前关卡配置表金币为{Singleton<TableManager>.Instance.LevelConfiguration(id).gold}" +
                    $"人物金币技能加成值为：{(1 + Singleton<GameDataManager>.Instance.characterArray[0].SecondSkillNum / 100f)}" +
                    $"金币加成总倍率为：{Singleton<DataManager>.Instance.CoinAdditionTotalMultiplier()}" +
                    $"是否失败金币给予值为：{(rate >= 1 ? 1 : 0.5f)}"+
                    $" 乘以当前距离比为：{rate}"+
                    $"当前金币总值为：{Cion}");
                // Jewels are granted only when the in-game fill is full. The amount is read from
                // the current level's entry, not from id.
                if (Singleton<InGameUICanvasComp>.Instance.Fill.fillAmount >= 1f)
                {
                    Juwel = Singleton<TableManager>.Instance.LevelConfiguration(Singleton<GameDataManager>.Instance.GetCurrLevel()).diamond;
                    GetChildByName("Juwel Text_wujin").GetComponent<Text>().text = Singleton<GameDataManager>.Instance.SetCoinString(Juwel.ToString());
                }
            }

            // The run's finished missions pay their coins with the win's.
            Cion += Singleton<GameDataManager>.Instance.missionCompleteCoinReward;
            Singleton<AdManager>.Instance.FinishLevel(Singleton<GameDataManager>.Instance.GetCurrLevel().ToString());
            // Ciontext shows the single reward and Ciontext_1 the triple reward, which matches the
            // multiplier of 3 that ADBtn_3 passes to HomeLevel.
            Ciontext.text = Singleton<GameDataManager>.Instance.SetCoinString(Mathf.CeilToInt(Cion).ToString());
            Ciontext_1.text = Singleton<GameDataManager>.Instance.SetCoinString(Mathf.CeilToInt(Cion*3).ToString());

            // Mission counts for the current level act as multipliers for the per-action points
            // below.
            MissionQuestPlayerPrefs qd = MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel(), false);

            // The title is the endless-mode label or the level number formatted from id.
            GetChildByName("Top").GetComponent<Text>().text = Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode ? "无尽模式" : string.Format("第{0:D}关", id);

            int basics = Singleton<InGameUICanvasComp>.Instance.basics;
            int perfect = Singleton<InGameUICanvasComp>.Instance.perfect;
            int Overturn360= Singleton<InGameUICanvasComp>.Instance.Overturn360;
            int Combo= Singleton<InGameUICanvasComp>.Instance.Combo;

            GetChildByName("Value_Rok_2").GetComponent<Text>().text ="X" + qd.Combonumber;//连击
            GetChildByName("Value_Rok_3").GetComponent<Text>().text = "X" + qd.fallground;//完美度
            GetChildByName("Value_Rok_4").GetComponent<Text>().text = "X" + qd.Overturn360;//翻页

            // Each row is a count times its per-action value, and the combo row also adds
            // ComboTableScore. For example, cion 170 with basics 2 shows 340.
            GetChildByName("Value_1").GetComponent<Text>().text =(cion* basics).ToString();//基础
            GetChildByName("Value_2").GetComponent<Text>().text = (qd.Combonumber * Combo+ Singleton<InGameUICanvasComp>.Instance.ComboTableScore).ToString();//连击
            GetChildByName("Value_3").GetComponent<Text>().text = (qd.fallground * perfect).ToString();//完美度
            GetChildByName("Value_4").GetComponent<Text>().text = (qd.Overturn360 * Overturn360).ToString();//翻页

            // The total repeats the sum of the four row formulas above rather than reading the
            // texts back.
            GetChildByName("TotalPoints").GetComponent<Text>().text =  //总积分
                (cion * basics + (qd.Combonumber * Combo + Singleton<InGameUICanvasComp>.Instance.ComboTableScore) + qd.fallground * perfect + qd.Overturn360 * Overturn360 ).ToString();

            Debug.Log($"当前跑的距离为：{dataManager.GetDistance()}当前路程百分比为：{rate}当前关卡ID为：{id} 当前关卡获得的最高经验值为：{Singleton<TableManager>.Instance.GetLevelExp(id)}");

            // A run that reaches the goal distance (rate >= 1) plays the success sound; any
            // shorter run plays the failure sound.
            Singleton<SoundManager>.Instance.PlaySoundOneTime(rate >= 1 ? Singleton<SoundManager>.Instance.SuccessfulClearance : Singleton<SoundManager>.Instance.LevelFailure,Vector3.zero);

            // Experience = ceil(level exp * min(rate, 1) * 1.5 when a normal-mode run falls
            // short). For example, with level exp 100: rate 0.4 in normal mode gives 60, the same
            // in endless mode gives 40, and rate 1.3 gives 100.
            StartCoroutine(LevelAnim(Mathf.CeilToInt(Singleton<TableManager>.Instance.GetLevelExp(id)
                    * (rate>1 ? 1 : rate) *(!Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode&&rate <1? 1.5f : 1f ))));//赋予玩家当前关卡的合理经验值
        }

        /// <summary>
        /// Raises the slider in 0.03-second steps of a truncated integer delta, then snaps it to
        /// the exact value. For example, value 100 over 1 second uses a delta of 3 over 34 steps.
        /// After that it shows BonusBtn and, 2 seconds later, the button layout.
        /// </summary>
        public IEnumerator anim(int value,float time)
        {
            var interval = 0.03f;
            var delta = (int) (value / (time / interval));
            var now = 0;
            for (var i = 0; i < time / interval; i++)
            {
                now += delta;
                slider.value = now;
                yield return new WaitForSeconds(interval);
            }
            slider.value = value;
            BonusBtn.SetActive(true);
            yield return new WaitForSeconds(2f);
            Buttonlayout.SetActive(true);
        }

        /// <summary>
        /// Updates the stored level and experience at once, then animates the bar. At most one
        /// level is gained per call, and any surplus stays in Exp even if it exceeds the next
        /// level's threshold.
        /// </summary>
        public IEnumerator LevelAnim(int exp)//玩家经验等级计算
        {
            Debug.Log("当前给与的经验值为：" + exp);


            // The pre-award experience is captured before it is overwritten, because it sets the
            // bar's starting fill.
            int currentExp = Singleton<GameDataManager>.Instance.userData.Exp;//当前玩家的结算经验值

            int preExp = currentExp + exp;//玩家结算经验加 当前的经验值
            // Threshold of the level held before this award; the per-step fill increments are
            // measured against it.
            int NowLeveUp= Singleton<TableManager>.Instance.GetPlayerExp(Singleton<GameDataManager>.Instance.userData.Level);//当前等级最高使用的经验值

            if (preExp >= NowLeveUp)//如果预计结算后的经验值大于当前等级的最高经验值
            {
                // For example, Exp 80 plus 40 against a threshold of 100 leaves Exp 20 and raises
                // the level by one.
                Singleton<GameDataManager>.Instance.userData.Exp = preExp- NowLeveUp;//玩家经验值就等于预计结算的经验值减当前等级去掉的经验值
                Singleton<GameDataManager>.Instance.userData.Level++;//玩家等级加1
            }
            else
            {
                Singleton<GameDataManager>.Instance.userData.Exp = Singleton<GameDataManager>.Instance.userData.Exp + exp;//如果预计结算的经验值没有大于当前等级的最高经验值则直接把经验值赋予玩家
            }
            // This compares the level after any increment. At or past the table's length, the bar
            // is shown full.
            if (Singleton<GameDataManager>.Instance.userData.Level >= Singleton<GameDataManager>.Instance.PlayerEXP.Length)//如果玩家等级达到最高等级
            {
                Exp.fillAmount = 1;
            }
            else
            {
                // The starting fill is old experience over old threshold; for example, 80 / 100 =
                // 0.8.
                Exp.fillAmount = (float)currentExp / NowLeveUp;
            }

            Debug.Log("玩家当前等级：" + Singleton<GameDataManager>.Instance.userData.Level);



            float interval = 0.02f;
            float time = 1f;
            // About 50 steps of 0.02 seconds spread the award over one second, each step adding
            // delta / threshold to the fill.
            float delta = exp / (time / interval);

            Level.text = Singleton<GameDataManager>.Instance.userData.Level.ToString();

            for (int i = 0; i < time / interval; i++)
            {
                Exp.fillAmount = Exp.fillAmount + delta / NowLeveUp;
                // When the fill passes 1 it wraps to 0 and switches to the next level's threshold,
                // which is the visual level-up. The level itself was already raised above.
                if (Exp.fillAmount >= 1)
                {
                    Exp.fillAmount = 0;
                    NowLeveUp = Singleton<TableManager>.Instance.GetPlayerExp(Singleton<GameDataManager>.Instance.userData.Level);
                    Debug.Log("播放升级效果？");
                }
                yield return new WaitForSeconds(interval);
            }
            // Snaps the bar to the stored experience over the threshold, removing any drift from
            // the stepped animation.
            Exp.fillAmount = (float)Singleton<GameDataManager>.Instance.userData.Exp / Singleton<TableManager>.Instance.GetPlayerExp(Singleton<GameDataManager>.Instance.userData.Level);

            Level.text = Singleton<GameDataManager>.Instance.userData.Level.ToString();
        }



        //金币弹出效果
        public IEnumerator BeTwiceAsMuch(int cion)
        {          

            // After 1.2 seconds, the shared coin effect is aimed at CoinDestination, reparented
            // under this canvas and played with 20 coins.
            yield return new WaitForSeconds(1.2f);


            Singleton<CoinCollectEffect>.Instance.CoinDestination = CoinDestination;
            Singleton<CoinCollectEffect>.Instance.transform.SetParent(transform);
            Singleton<CoinCollectEffect>.Instance.ShowGoldUICoinEffect(null, 20);//金币弹出

            // Combined ratio of the selected board's coin bonus and the turntable multiple.
            float coin = Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).CoinAdition* Singleton<DataManager>.Instance.GetTurntableRewardMultiple();

            // Adds cion * (ratio - 1) / ratio, truncated. For example, cion 90 with ratio 3 adds
            // 60, and a ratio of 1 adds nothing.
            Singleton<GameDataManager>.Instance.AddCoin((int)(cion* ( (coin - 1) /coin)));//领取金币为1倍=ration 、2倍ration-1、3倍ration-2
                                                                                          //添加剩余金币
        }

        /// <summary>
        /// Counts the text from prevValue to endValue over one real-time second, so the animation
        /// ignores Time.timeScale. It shows the text yellow while counting and white afterwards,
        /// then invokes the callback.
        /// </summary>
        IEnumerator<float> TextAddAnimation(TextMeshProUGUI textGO, int prevValue, int endValue
            , Action completeCallback = null)
        {
            textGO.color = Color.yellow;
            var startTime = Time.realtimeSinceStartup;
            var timeFlow = 0f;
            var prevTime = Time.realtimeSinceStartup;
            while (startTime + 1f > Time.realtimeSinceStartup)
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;
                // Linear interpolation on elapsed time; halfway from 100 to 200 shows 150. The
                // final value is set after the loop.
                var value = prevValue + (int) ((endValue - prevValue) * (timeFlow / 1f));
                textGO.text = string.Format("{0:n0}", value);
                prevTime = Time.realtimeSinceStartup;
                yield return Timing.WaitForOneFrame;
            }

            textGO.text = string.Format("{0:n0}", endValue);

            textGO.color = Color.white;
            completeCallback?.Invoke();
        }

        /// <summary>
        /// Runs under Timing and waits frame by frame until the main scene's three singletons
        /// exist. It then stops the "mainNavigation" coroutines and opens the gallery for the
        /// current chapter.
        /// </summary>
        public IEnumerator<float> WaitForMainUIInputManager()
        {
            while (!Singleton<MainUIInputManager>.IsExist()
                   || !Singleton<MainUIController>.IsExist()
                   || !Singleton<GameDataManager>.IsExist())
            {
                yield return Timing.WaitForOneFrame;
            }

            Timing.KillCoroutines("mainNavigation");
            Singleton<MainUIInputManager>.Instance.OpenGalleryByCurrentChapter();
        }

        /// <summary>
        /// All transforms under Panel, including inactive ones and Panel itself, cached on the
        /// first lookup.
        /// </summary>
        Transform[] father;

        public GameObject GetChildByName(string name)
        {
            if (father == null)
            {
                father = Panel.GetComponentsInChildren<Transform>(true);
            }
            // Returns the first match in hierarchy order. With no match, Array.Find yields null
            // and the member access throws.
            return Array.Find(father, o => o.name == name).gameObject;
        }


        /// <summary>
        /// Buttons are matched by GameObject name, so renaming one in the scene changes which
        /// branch it runs. Names with no case do nothing.
        /// </summary>
        public void OnBtnClick(Button btn)
        {
            Debug.Log("按钮名字：" + btn.name);

                switch (btn.name)
                {
                    case "Home Btn":
                        // Returns to the main scene with the chapter level set to the highest
                        // selectable level. It also zeroes the coins, clears completed
                        // achievements and saves the selected missions.
                        Singleton<GameDataManager>.Instance.SetCurrChapterLevel(Singleton<GameDataManager>.Instance.userData.optionalMaxLevel);
                        Singleton<GameDataManager>.Instance.CionMoveToZero();//当玩家失败从下一关开始重玩时金币归零

                        Singleton<LevelManager>.Instance.GotoLevel("main_runtime");

                        Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
                        dataManager.SaveAllSelectedMission();
                        break;

                    case "Artifact Btn":
                        // Turns the guide off and opens the gallery once the main scene has
                        // loaded, using the same clean-up as Home.
                        DataManager.allowGuide = false;
                        Singleton<LevelManager>.Instance.GotoLevel("main_runtime", () =>
                        {
                            Timing.RunCoroutine(WaitForMainUIInputManager());
                        });
                        Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
                        dataManager.SaveAllSelectedMission();

                        break;

                    case "next Button":
                        // Resets lives to 2, zeroes coins, sets the chapter level to the current
                        // level and advances to the next level.
                        Singleton<GameManager>.Instance.TotalLives = 2;
                        Singleton<GameDataManager>.Instance.CionMoveToZero();//当玩家点击关卡成功继续按钮或者领取皮肤继续按钮再次开始游戏时，金币归零
                        Singleton<GameDataManager>.Instance.SetCurrChapterLevel(Singleton<GameDataManager>.Instance.GetCurrLevel());
                        Singleton<LevelManager>.Instance.GotoNextLevel();
                        break;

                    case "ADBtn_3":
                        // Only a fully watched ad pays: two coin effects and triple coins through
                        // HomeLevel.
                        Singleton<AdManager>.Instance.ShowRewardedAds("三倍",(ShowResult a)=>
                        {
                            if (a != ShowResult.Finished) return;
                            StartCoroutine(HomeLevel(2, 3));
                        });

                        break;

                    case "ADBtn":
                        // ADBtn does not pay by itself. It opens the multiplier raffle only when
                        // the raffle image is exactly full.
                        if (GetChildByName("Raffle").GetComponent<Image>().fillAmount == 1)
                        {
                            Debug.Log("调用倍率抽奖");
                            coinLuckDraw.SetActive(true);
                        }

                        break;
                    case "OrdinaryBtn":
                        // Single coins with one coin effect.
                        StartCoroutine(HomeLevel(1,1));
                        break;
                    case "Bonus Btn":
                        caidai.gameObject.SetActive(false);
                        btn.gameObject.SetActive(false);
                        // The skateboard draw reads the current level's random value from this
                        // static field before the draw object is activated.
                        SkateboardDraw.currLevel =Singleton<GameDataManager>.Instance.GetLevelTable(Singleton<GameDataManager>.Instance.GetCurrLevel()).random; //开启新滑板的抽奖 

                        skateboardDraw.SetActive(true);


                         break;
                }
        }

        /// <summary>
        /// number is how many coin effects to play and mdedou is the coin multiplier. The yields
        /// sit outside the try because C# does not allow yield return inside a try block that has a
        /// catch clause.
        /// </summary>
        public IEnumerator HomeLevel(int number, int mdedou)
        {
            try
            {
                GetChildByName("ADBtn").SetActive(false);
                GetChildByName("OrdinaryBtn").SetActive(false);
                GetChildByName("RaffleBtn").SetActive(false);
                GetChildByName("ADBtn_3").SetActive(false);
                ce.ShowMainUIJewelEffect(Juwel);
        }catch(Exception e){
                // If any lookup or the effect throws, this runs the same reset and scene load as
                // Home Btn. The coroutine still goes on to the payouts below.
                Singleton<GameDataManager>.Instance.SetCurrChapterLevel(Singleton<GameDataManager>.Instance.userData.optionalMaxLevel);
                Singleton<GameDataManager>.Instance.CionMoveToZero();//当玩家失败从下一关开始重玩时金币归零

                Singleton<LevelManager>.Instance.GotoLevel("main_runtime");

                Singleton<AchievementManager>.Instance.ClearCompletedAchievements();
            }
            yield return new WaitForSeconds(0.7f);
            //添加剩余钻石
            if (Singleton<GameDataManager>.IsExist())
            {
                // Jewels are added whenever GameDataManager exists, including when Juwel is 0.
                Singleton<GameDataManager>.Instance.AddJewel(Juwel);//领取钻石
            }

            if (Cion != 0)
            {
                for (var i = 0;i<number;i++)
                {
                    ce.ShowGoldUICoinEffect();
                    yield return new WaitForSeconds(0.7f);
                }
                // For example, Cion 180 with mdedou 3 and Double 1 adds 540.
                var g = Cion * mdedou * Double;
                    Singleton<GameDataManager>.Instance.AddCoin(g);
                Debug.Log($"当期金币为：{Cion}  金币广告获得倍率：{mdedou}金币老虎机倍率：{Double}  当前获得总金币数为：{g}");

                yield return new WaitForSeconds(1f);
            }
            

            // A new object named "Home Btn" reuses the Home branch of OnBtnClick, which matches on
            // the name alone.
            OnBtnClick(new GameObject("Home Btn").AddComponent<Button>());
        }

    }

}
