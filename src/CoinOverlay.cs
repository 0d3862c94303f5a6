/*
 * Runs the coin upgrade panel with two upgrades, the offline coin amount and the level-clear coin
 * bonus. UpdateDescribeManager looks up CoinAdditionTable rows for the current grades in
 * DataManager and writes their bonus and cost texts. It also picks bright or gray sprites
 * depending on whether GameDataManager holds at least the cost. It runs on enable and after every
 * upgrade attempt. Each successful upgrade spends the cost, raises its grade by one and plays a
 * particle. CheckGuide and NextGuide show a one-time, two-step guide bubble, and CloseGame slides
 * the panel away before hiding it.
 */
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CoinOverlay : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key. A missing value (-1) means the guide has not been shown yet.
    /// </summary>
    const string COIN_GUIDE_BOOL = "coin_guide_bool";
    /*引导添加*/
    public Image offlineUpgradeButton;
    public Image levelUpgradeButton;
    public Image offlineUpgradeCoin;
    public Image levelUpgradeCoin;
    /// <summary>
    /// Indexes 0 and 2 are used for an affordable button and coin, 1 and 3 for unaffordable ones,
    /// so at least four entries are needed.
    /// </summary>
    public Sprite[] sprites;
    public Text offlineDescribeText;
    public Text levelDescribeText;
    public Text offlineNumberText;
    public Text levelNumberText;
    CoinAdditionTable offlineTable;
    CoinAdditionTable  levelTable;
    public GameObject mainUIController;
    public GameObject coinOverlayInterface;
    public ParticleSystem offlineUpParticle;
    public ParticleSystem levelUpParticle;
    public GameObject guide;
    public Transform offlineCoin;
    public Transform LevelCoinAddition;
    bool isClick;

    private void Start()
    {
        // Start runs after the first OnEnable, so the guide stays hidden until CheckGuide shows
        // it.
        guide.SetActive(false);
    }

    private void OnEnable()
    {
        UpdateDescribeManager();
        offlineUpParticle.Stop();
        levelUpParticle.Stop();
    }


    void UpdateDescribeManager()
    {
        /*离线 Start*/
        offlineTable = Singleton<TableManager>.Instance.GetCoinAdditionTable(Singleton<DataManager>.Instance.GetOfflineCoinGrade());

        offlineDescribeText.text = "挂机金币+" + offlineTable.wait_gold + "";
        // Costs travel through GameDataManager as strings, both for display through SetCoinString
        // and for the LargerOrEqualsThan and ReduceCoin calls.
        offlineNumberText.text = Singleton<GameDataManager>.Instance.SetCoinString(offlineTable.wait_gold_costid + "");

        /*关卡 Start*/
        levelTable = Singleton<TableManager>.Instance.GetCoinAdditionTable(Singleton<DataManager>.Instance.GetLevelCoinAddition());
        levelDescribeText.text = "关卡金币+" + levelTable.level_addition + "%";
        levelNumberText.text = Singleton<GameDataManager>.Instance.SetCoinString(levelTable.level_clear_costid + "");

        //可购买状态 购买按钮 //
        if (Singleton<GameDataManager>.Instance.LargerOrEqualsThan(offlineTable.wait_gold_costid + ""))
        {
            offlineUpgradeButton.sprite = sprites[0];
            offlineUpgradeCoin.sprite = sprites[2];
            Debug.Log("显示挂机升级按钮");
        }
        else
        {
            offlineUpgradeButton.sprite = sprites[1];
            offlineUpgradeCoin.sprite = sprites[3];
            Debug.Log("灰色挂机升级按钮");
        }

        if (Singleton<GameDataManager>.Instance.LargerOrEqualsThan(levelTable.level_clear_costid + ""))
        {
            levelUpgradeButton.sprite = sprites[0];
            levelUpgradeCoin.sprite = sprites[2];
            Debug.Log("显示关卡加成升级按钮");
        }
        else
        {
            levelUpgradeButton.sprite = sprites[1];
            levelUpgradeCoin.sprite = sprites[3];
            Debug.Log("灰色关卡加成升级按钮");
        }

    }

    /// <summary>
    /// 离线加成升级
    /// </summary>
    public void OfflineUpgrade()
    {
        // A gray sprite does not disable the button, so the cost is checked again here. If the
        // check fails, nothing is spent, but the texts are still refreshed.
        if (Singleton<GameDataManager>.Instance.LargerOrEqualsThan(offlineTable.wait_gold_costid + ""))
        {
            Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.PlayerAndLevelUp);
            Singleton<GameDataManager>.Instance.ReduceCoin(offlineTable.wait_gold_costid + "");
            // The grade rises by one, for example 3 to 4, and the following UpdateDescribeManager
            // reads the row for grade 4.
            int index = Singleton<DataManager>.Instance.GetOfflineCoinGrade() + 1;
            Singleton<DataManager>.Instance.SetOfflineCoinGrade(index);
            offlineUpParticle.Play();
        }
        UpdateDescribeManager();
    }

    /// <summary>
    /// 关卡加成升级
    /// </summary>
    public void levelUpgrade()
    {

        if (Singleton<GameDataManager>.Instance.LargerOrEqualsThan(levelTable.level_clear_costid + ""))
        {
            Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.PlayerAndLevelUp);
            Singleton<GameDataManager>.Instance.ReduceCoin(levelTable.level_clear_costid + "");
            int index = Singleton<DataManager>.Instance.GetLevelCoinAddition() + 1;
            Singleton<DataManager>.Instance.SetLevelCoinAddition(index);
            levelUpParticle.Play();
        }
        UpdateDescribeManager();
    }

    public void CloseGame()
    {
        offlineUpParticle.Stop();
        levelUpParticle.Stop();

        // The slide takes 1 s, and the object is hidden only in the completion callback so the
        // tween can finish. AnimationCoin_Out starts at once, alongside the slide.
        LeanTween.moveLocalY(coinOverlayInterface, -2000, 1f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(()=> {
            gameObject.SetActive(false);
        });
        mainUIController.GetComponent<MainUITransition>().AnimationCoin_Out();
    }
    //挂机一键升级
    public void CheckGuide()
    {
        // The flag is written before the guide appears, so only the first call ever shows it.
        if (PlayerPrefs.GetInt(COIN_GUIDE_BOOL, -1) == -1)
        {
            PlayerPrefs.SetInt(COIN_GUIDE_BOOL, 1);
            guide.SetActive(true);
            Vector2 pos = RectTransformTool.ChildToCanvasCoord(offlineCoin, Singleton<MainUIController>.Instance.mainCanvas);
            // Places the bubble 210 canvas units above the offline coin, using mainCanvas
            // coordinates from RectTransformTool.
            guide.GetComponent<RectTransform>().anchoredPosition = (pos + new Vector2(0, 210));
        }
    }



    public void NextGuide()
    {
        isClick = true;
        // Flipping the bubble vertically points it the other way. The text is flipped as well,
        // which combined with the parent's flip leaves it upright.
        guide.transform.localScale = new Vector3(1, -1, 1);
        guide.GetComponentInChildren<Text>().transform.localScale = new Vector3(1, -1, 1);
        guide.GetComponentInChildren<Text>().text = "升级后关卡通关获得更多金币";
        guide.transform.Find("AlphaBtn").gameObject.SetActive(false);
        Vector2 pos = RectTransformTool.ChildToCanvasCoord(LevelCoinAddition, Singleton<MainUIController>.Instance.mainCanvas);
        guide.GetComponent<RectTransform>().anchoredPosition = (pos + new Vector2(0, -165));
        // The second step hides itself after 3 s.
        MovementEffects.Timing.CallDelayed(3f, () => {
            guide.SetActive(false);
        });


    }
}
