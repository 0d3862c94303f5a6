using UnityEngine;

using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;

using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;


using DG.Tweening;
using TMPro;
using MiveVex.UI;

namespace MiveVex.UI
{
    [RequireComponent(typeof(Collider))]
    public class LevelPlayBtn : MonoBehaviour
    {
        public int chapterID;

        public SceneField sceneName;

        public void GotoLevel()
        {
            Debug.Log("GOto加载关卡：" + sceneName.SceneName);
            // The chapter must be selected before GetSelectedChapter is passed to the loader.
            Singleton<GameDataManager>.Instance.userData.selectChapterID = chapterID;
            // The chapter's missions are loaded as a tap on the chapter does, so the run and its end screens have them.
            MiveVex.Achievement.AchievementManager.Instance.LoadSelectedAchievementList();
            LoadingSceneManager.LoadScene(sceneName.SceneName, null, Singleton<GameDataManager>.Instance.userData.GetSelectedChapter());

            
            // Removes the stored mission data for the current level, so the new run starts without
            // the previous mission record.
            MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel(), false).remove();
        }        
    }
}
