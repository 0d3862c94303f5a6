using System.Collections.Generic;
using GameSparks.Core;
using MiveVex;
using MoreMountains.Tools;

public class UserData
{
    public string userID;
    public string userName;

    // 인게임 상태

    public int selectChapterID;     // 현재 모험경로
    public int selectedBoardIndex;  // 현재 선택 보드
    public int selectedLevelIndex;  // 현재 선택 난이도
    /// <summary>
    /// -1 means no board has been picked.
    /// </summary>
    public int fullLevelBoardIndex = -1;

    public int optionalMaxLevel;    // 최고 도달 레벨

    public int Exp;             // 획득 경험치

    public int Level = 1;       // 현재 레벨     

    public List<int> unLockBoards = new List<int>(); // 언락된 보드들
    public int selectedCharacterIndex; // 선택된 캐릭터

    // 마켓 상태
    public bool isPlayingPurchasedChapter;

    //유저인벤토리
    public bool revival_pack;
    public bool mission_pack;
    public bool double_coin_pack;
    public bool total_pack;
    public int startChapterID;
    public bool characterPack;
    public bool chapterPack;

    //가상 아이템
    public Dictionary<string, int> virtualGoods;

    /// <summary>
    /// Board 0 is always unlocked for a new user.
    /// </summary>
    public UserData()
    {
        unLockBoards = new List<int>();
        unLockBoards.Add(0);
    }
        
    // 업적
    public GSData achievements;
    public List<GSData> promotionList; // 프로모션

    /// <summary>
    /// Falls back to the test manager's first chapter when the main manager or its chapter data is
    /// missing.
    /// </summary>
    public Chapter GetSelectedChapter()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.chapterData != null)
            return Singleton<GameDataManager>.Instance.chapterData.GetChapterByID(selectChapterID);
        else
            return Singleton<SceneTestGameDataManager>.Instance.chapterData.chapterList[0];
    }
}
