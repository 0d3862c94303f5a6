/*
 * Declares the player-data contract that game code works through, so it can use either
 * implementation: read-only totals and in-run counters, mission slots, and calls that record
 * pickups and rewards.
 */
using System;
using System.Collections.Generic;

namespace MiveVex
{
    /// <summary>
    /// What the run and its UI read and change of the player's data: implemented by GameDataManager
    /// and by SceneTestGameDataManager (a scene run on its own).
    /// </summary>
    public interface DataManagerBase
    {
        UserData userData { get; }
        int totalJewel { get; }
        int totalKeys { get; }
        int ingameTotalCoin { get; }
        int ingameTotalArtifactCount { get; }
        int missionCompleteCoinReward { get; }
        int coinMultiplier { get; }
        /// <summary>
        /// The only property callers may set; every other value changes only through the methods
        /// below.
        /// </summary>
        bool isFirstDie { get; set; }
        List<GalleryPieceParentPare> collectedImagePieces { get; }

        string GetLargeCoin();
        int GetDistance();
        int GetIngameTotalScore();
        int GetHighDistance(int chapterIndex);
        void UpdateScore(int score);
        BoardData GetEquipedBoard();
        CharacterData GetEquipedCharacter();

        MiveVex.Achievement.SnowRunAchievement GetSelectedMission(int index);
        /// <summary>
        /// Setting a slot and saving the slots are separate calls.
        /// </summary>
        void SetSelectedMission(int slotIndex, MiveVex.Achievement.SnowRunAchievement achievement);
        void SaveAllSelectedMission();

        void InitIngameDataToNextLevel(MoreMountains.InfiniteRunnerEngine.LevelManager.MaintainedData data);
        void ResetIngameData();
        void Revive();
        void SetMultiplierByCombo(int combo);
        void ObtainBronzeCoin();
        void ObtainSilverCoin();
        void ObtainGoldCoin();
        /// <summary>
        /// Unlike the other pickup calls, this one returns an int to its caller.
        /// </summary>
        int ObtainArtifact();
        void ObtainAdBox(AdBox.AdBoxType type);
        void AddCoinByTest(int coin);
        void AddMinigameCompleteCoin();
        /// <summary>
        /// The outcome arrives through one of the two callbacks, not as a return value, so callers
        /// continue inside them.
        /// </summary>
        void DoubleWithAd(Action successCallback, Action failCallback);
        int TotalCompleteAchievement();
        int TotalCollectStars();
    }
}
