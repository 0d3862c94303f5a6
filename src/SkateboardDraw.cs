using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;

/// <summary>
/// Board-prize draw, twin of CoinLuckDraw. Opening it rolls a board from the BoardProbabilityTable
/// row currLevel, spins the reel (PositionController) for 3 s and lets it land on the board's icon;
/// the reel then calls SkateboardAward, which gives the board once (coins of its price if owned).
/// </summary>
public class SkateboardDraw : MonoBehaviour
{
    /// <summary>
    /// BoardProbabilityTable level of the next draw, set by the opener from LevelConfigurationTable.random.
    /// </summary>
    public static int currLevel;

    public CoinStartDrawDele starDrawDele;
    public CoinStopDrawDele readyDrawDele;

    /// <summary>
    /// Small icon of the rolled board; the reel puts it on the slot it stops at.
    /// </summary>
    public Sprite rewardImage;

    public PositionController reel;
    public GameObject rockerAnimation;

    int boardIndex = -1;
    float reelSpeed;
    bool isStartDraw;
    bool isReceive;
    AudioSource audioSource;

    private void Awake()
    {
        if (reel == null)
            reel = GetComponentInChildren<PositionController>(true);
        // The reel ends each draw at speed 0, so the scene's speed is kept to restart it.
        reelSpeed = reel.speed;
    }

    private void OnEnable()
    {
        isStartDraw = false;
        isReceive = false;
        boardIndex = RollBoard();
        rewardImage = Singleton<GameDataManager>.Instance.boardArray[boardIndex].GetSmaillSprite();
        StartCoroutine(DrawIE());
    }

    /// <summary>
    /// Starts one frame after opening, when the reel has registered its handlers.
    /// </summary>
    IEnumerator DrawIE()
    {
        yield return null;
        isStartDraw = true;
        reel.speed = reelSpeed;
        audioSource = Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.RollerDraw);
        if (rockerAnimation != null)
            rockerAnimation.GetComponent<RockerAnimationScript>().PlayAnimation();
        if (starDrawDele != null)
            starDrawDele();

        yield return new WaitForSeconds(3);
        if (readyDrawDele != null)
            readyDrawDele();
    }

    /// <summary>
    /// Weighted roll over the row's percentages; a missing or empty row gives every board the same chance.
    /// </summary>
    int RollBoard()
    {
        int count = Singleton<GameDataManager>.Instance.boardArray.Length;
        if (Singleton<TableManager>.Instance.BoardProbabilityDict == null)
            Singleton<TableManager>.Instance.parseTable();
        List<int> probabilities = Singleton<TableManager>.Instance.GetBoardProbabilitys(currLevel);

        int total = 0;
        if (probabilities != null)
            for (int i = 0; i < probabilities.Count && i < count; i++)
                total += Mathf.Max(0, probabilities[i]);
        if (total <= 0)
        {
            Debug.LogWarning("No board probabilities for level " + currLevel);
            return UnityEngine.Random.Range(0, count);
        }

        int roll = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < probabilities.Count && i < count; i++)
        {
            roll -= Mathf.Max(0, probabilities[i]);
            if (roll < 0)
                return i;
        }
        return count - 1;
    }

    /// <summary>
    /// 旋转后领取奖励
    /// </summary>
    public void SkateboardAward()
    {
        if (isReceive || boardIndex < 0)
            return;
        isReceive = true;
        if (audioSource != null)
            audioSource.Stop();

        BoardData board = Singleton<GameDataManager>.Instance.boardArray[boardIndex];
        Debug.Log("滑板抽奖： " + board.name + (board.isBuy ? " 已拥有" : ""));
        if (!board.isBuy)
        {
            board.isUnLuck = true;
            board.isBuy = true;
            Singleton<DataManager>.Instance.SaveBoardData();
            // Won at the end of a level, it is queued for the new-board screen that comes before
            // the next game over.
            if (LevelManager.IsExist())
                LevelManager.obtainedBoards.Add(board);
        }
        else
        {
            // An owned board is paid as its price in coins.
            Singleton<GameDataManager>.Instance.AddCoin(board.price);
        }
        Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.LotteryResult);
    }

    /// <summary>
    /// 关闭 - a draw already started is paid before the panel hides.
    /// </summary>
    public void CloseGame()
    {
        StopAllCoroutines();
        if (isStartDraw)
            SkateboardAward();
        if (rockerAnimation != null)
            rockerAnimation.GetComponent<RockerAnimationScript>().SetAnimationReset();
        isStartDraw = false;
        boardIndex = -1;
        gameObject.SetActive(false);
    }
}
