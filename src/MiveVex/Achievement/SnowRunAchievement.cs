/*
 * Holds one serializable achievement's settings and progress, and reacts when it is unlocked.
 * Callers change progress through AddProgress or SetProgress, and each then calls the overridable
 * EvaluateProgress hook. IsClear compares the running value with ProgressTarget. UnlockAchievement
 * runs once per unlock: it raises a display event, tells the in-game canvas the mission is
 * complete and plays a sound at the first playable character. Copy makes a separate instance by a
 * JSON round trip, and isCurrentAchievementBreakSameBlock matches a color set index against the
 * event type.
 */
using UnityEngine;

namespace MiveVex.Achievement
{
    [System.Serializable]
    public class SnowRunAchievement
    {
        [Header("Description")]
        public string Title = "Break Color Block";

        /// <summary>
        /// Title is used as a format string with ProgressTarget as argument {0}: a Title of "Break
        /// {0} Blocks" with a target of 20 reads "Break 20 Blocks". A Title without a placeholder,
        /// like the default, comes back unchanged.
        /// </summary>
        public string TitleWithCount
        {
            get
            {
                return string.Format(this.Title, this.ProgressTarget);
            }
        }

        public int RewardPoints = 200;

        [Header("Identification")]
        public string AchievementID;

        public AchievementGameEventType eventType;
        public AchievementType AchievementType;
        public AchievementIncreaseType AchievementIncreaseType;
        public RewardType RewardType;
        public bool HiddenAchievement = false;
        public bool UnlockedStatus = false;
        public string Description;

        [Header("Image and Sounds")]
        public Sprite LockedImage;

        public Sprite UnlockedImage;
        public AudioClip UnlockedSound;

        [Header("Progress")]
        public float ProgressTarget = 20.0f;

        [HideInInspector]
        public float ProgressCurrent = 0.0f;

        public int MissionLevel;


        // Unlock the achievement and handle the displays
        public virtual void UnlockAchievement()
        {
            // The early return means the event, the canvas call and the sound happen only on the
            // first unlock, until LockAchievement clears the flag.
            if (this.UnlockedStatus)
            {
                return;
            }

            MiveVex.Event.EventManager.TriggerEvent(new MiveVex.Event.AchievementDisplayEvent(this));
            this.UnlockedStatus = true;

            MoreMountains.Tools.Singleton<InGameUICanvasComp>.Instance.MissionComplete(this);
            // The sound's position is read from CurrentPlayableCharacters[0], so at least one
            // playable character must exist when this runs.
            MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.SoundManager>.Instance.PlaySoundOneTime(MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.SoundManager>.Instance.MissionComplete, MoreMountains.Tools.Singleton<MoreMountains.InfiniteRunnerEngine.LevelManager>.Instance.CurrentPlayableCharacters[0].transform.position);

        }

        // Lock the achievement
        public virtual void LockAchievement()
        {
            this.UnlockedStatus = false;
        }

        // Adjust the progress by the amount you want to add / remove
        public virtual void AddProgress(float addAmount)
        {
            // Progress is not clamped: a negative amount lowers it, and it may go past
            // ProgressTarget.
            this.ProgressCurrent = this.ProgressCurrent + addAmount;

            EvaluateProgress();
        }

        // Set your own progress value
        public virtual void SetProgress(float newProgress)
        {
            this.ProgressCurrent = newProgress;

            EvaluateProgress();
        }

        /// <summary>
        /// Empty hook that runs after every progress change; subclasses can override it to act on
        /// the new value.
        /// </summary>
        protected virtual void EvaluateProgress()
        {

        }

        // Returns if the achievement is completed or not
        public virtual bool IsClear()
        {
            // The test uses >=, so reaching the target exactly counts: 20 of 20 is clear, and 19.5
            // of 20 is not.
            if (this.ProgressCurrent >= this.ProgressTarget)
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }

        public int GetCompleteRewardPoint()
        {
            return this.RewardPoints;
        }

        public SnowRunAchievement Copy()
        {
            // Serializing to JSON and parsing it back gives a new object whose serialized fields,
            // ProgressCurrent included, match this one.
            return UnityEngine.JsonUtility.FromJson<SnowRunAchievement>(UnityEngine.JsonUtility.ToJson(this));
        }

        public bool isCurrentAchievementBreakSameBlock(int colorSetID)
        {

            // Color set indexes 0 to 3 map to BreakColor1 to BreakColor4 and their Jump variants.
            // For example, index 2 with JumpBreakColor3 returns true, and any index outside 0 to 3
            // returns false.
            if(colorSetID == 0)
            {
                if(this.eventType == AchievementGameEventType.BreakColor1 || this.eventType == AchievementGameEventType.JumpBreakColor1)
                {
                    return true;
                }
            }
            if (colorSetID == 1)
            {
                if (this.eventType == AchievementGameEventType.BreakColor2 || this.eventType == AchievementGameEventType.JumpBreakColor2)
                {
                    return true;
                }
            }
            if (colorSetID == 2)
            {
                if (this.eventType == AchievementGameEventType.BreakColor3 || this.eventType == AchievementGameEventType.JumpBreakColor3)
                {
                    return true;
                }
            }
            if (colorSetID == 3)
            {
                if (this.eventType == AchievementGameEventType.BreakColor4 || this.eventType == AchievementGameEventType.JumpBreakColor4)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
