/*
 * Routes the game's rewarded videos, interstitials and ranking boards through one persistent
 * object. Logical ad keys decide when a pack offer pops up: each finished or failed rewarded video
 * stamps a time and bumps a per-key view count in PlayerPrefs, and every so many views the
 * matching pack is offered. Ranking data goes to and from the server as log events. The two board
 * replies are merged into DataManager.rankingData before any open ranking list is redrawn.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MiveVex;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace MiveVex {
	/// <summary>
	/// Ad manager. all ad funciton connect here for the game.
	/// </summary>
	public class AdManager : MoreMountains.Tools.Singleton<AdManager>
	{
		public const string AdKeyDoubleCompleteReward = "rewardedVideo";
		public const string AdKeyAdBalloon = "skipMission";
		public const string AdDayKeyAdBalloon = "AdDayKeyAdBalloon";
		public const string AdKeyTimeReward = "timeReward";
		public const string AdKeyRevive = "revive";
		public const string AdFreePlay = "freePlay";

		public const string AdKeyReviveWall = "reviveWall";
		public const string AdKeySkipMissionWall = "skipMissionWall";

		private const string iosAdmobAppID = "IOS_ADMOB_APP_ID";
		private const string androidAdmobAppID = "ANDROID_ADMOB_APP_ID";
		
		private const string androidRewardedVideo 		= "ANDROID_REWARDED_VIDEO_AD_UNIT_ID";
		private const string androidSkipMission 		= "ANDROID_SKIP_MISSION_AD_UNIT_ID";
		private const string androidTimeReward 			= "ANDROID_TIME_REWARD_AD_UNIT_ID";
		private const string androidRevivePlay 			= "ANDROID_REVIVE_PLAY_AD_UNIT_ID";
		private const string androidFreePlay 			= "ANDROID_FREE_PLAY_AD_UNIT_ID";

		private const string androidReviveWall 			= "ANDROID_REVIVE_WALL_AD_UNIT_ID";
		private const string androidSkipMissionWall 	= "ANDROID_SKIP_MISSION_WALL_AD_UNIT_ID";

		private const string iosRewardedVideo 			= "IOS_REWARDED_VIDEO_AD_UNIT_ID";
		private const string iosSkipMission 			= "IOS_SKIP_MISSION_AD_UNIT_ID";
		private const string iosTimeReward 				= "IOS_TIME_REWARD_AD_UNIT_ID";
		private const string iosRevivePlay 				= "IOS_REVIVE_PLAY_AD_UNIT_ID";
		private const string iosFreePlay 				= "IOS_FREE_PLAY_AD_UNIT_ID";

		private const string iosReviveWall 				= "IOS_REVIVE_WALL_AD_UNIT_ID";
		private const string iosSkipMissionWall 		= "IOS_SKIP_MISSION_WALL_AD_UNIT_ID";

		private const string iosFA_AdKeyDoubleCompleteReward = "IOS_FB_DOUBLE_COMPLETE_REWARD_PLACEMENT_ID";
		private const string iosFA_Revive = "IOS_FB_REVIVE_PLACEMENT_ID";
		
		private const string aosFA_AdKeyDoubleCompleteReward = "ANDROID_FB_DOUBLE_COMPLETE_REWARD_PLACEMENT_ID";
		private const string aosFA_Revive = "ANDROID_FB_REVIVE_PLACEMENT_ID";

		/// <summary>
		/// Equals 60,000, that is one minute.
		/// </summary>
		private const float AdballoonIntervalMilliseconds = 1000 * 60 * 1;

		/// <summary>
		/// Maps a logical ad key to the unit-id constant for the running platform, with macOS
		/// players treated like iOS; unknown keys and any other platform give null.
		/// </summary>
		private string GetAdKeyByPlatform(string key) {
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
				if(key == AdKeyDoubleCompleteReward) return iosRewardedVideo;
				else if (key == AdKeyAdBalloon) return iosSkipMission;
				else if (key == AdKeyTimeReward) return iosTimeReward;
				else if (key == AdKeyRevive) return iosRevivePlay;
				else if (key == AdFreePlay) return iosFreePlay;
				else if (key == AdKeyReviveWall) return iosReviveWall;
				else if (key == AdKeySkipMissionWall) return iosSkipMissionWall;
				else return null;
			} else if(Application.platform == RuntimePlatform.Android){
				if(key == AdKeyDoubleCompleteReward) return androidRewardedVideo;
				else if (key == AdKeyAdBalloon) return androidSkipMission;
				else if (key == AdKeyTimeReward) return androidTimeReward;
				else if (key == AdKeyRevive) return androidRevivePlay;
				else if (key == AdFreePlay) return androidFreePlay;
				else if (key == AdKeyReviveWall) return androidReviveWall;
				else if (key == AdKeySkipMissionWall) return androidSkipMissionWall;
				else return null;
			} else {
				return null;
			}
		}
		
		public bool isOfflineRevenueStart = false;
		
		protected override void Awake()
		{
			// Only the first instance is kept across scene loads and registered through the base
			// Awake; later copies skip all of this.
			if (!IsExist()) {
				DontDestroyOnLoad (this);
				base.Awake ();
				this.name = "Ad Manager";
				
				Debug.Log("-------------ExampleAd.getInstance().init()      ");
			}
		}

		public void StartLevel(string level)
		{

		}

		public void FailLevel(string level)
		{

		}

		public void FinishLevel(string level)
		{

		}
		
		private void OnVideoClick(){

		}
		
		/// <summary>
		/// Posts a score to the server's board of that type ("level" or "distance"); the board keeps
		/// each player's best.
		/// </summary>
		public void UploadRankInfo(string name, string type, int level){
			Debug.Log("上传排行榜数据： 类型  "+type +" 数据  "+level);
			// The null callback means the reply, including any error, is ignored.
			new LogEventRequest().SetEventKey("postRankInfo").SetEventAttribute("leaderboard", type)
				.SetEventAttribute("userName", name).SetEventAttribute("score", level).Send(null);
		}
		
		/// <summary>
		/// Fetches the level and distance boards into DataManager.rankingData ({"levelList", "distanceList"}
		/// of Rank rows: the top three, then the rows around the player or up to rank 100) and redraws
		/// an open ranking list once both have come.
		/// </summary>
		public void GetRankInfos(){
			// Shared by both requests' callbacks of this one call, so a later call starts a fresh
			// merge.
			var infos = new Dictionary<string, List<Rank>>();
			foreach (string type in new[] { "level", "distance" }) {
				new LogEventRequest().SetEventKey("getRankLeaderboard").SetEventAttribute("leaderboard", type).Send(response => {
					// A failed board leaves the dictionary one entry short, so rankingData is not
					// updated by this call at all.
					if (response.HasErrors) return;
					GSData board = response.ScriptData, data = board.GetGSData("data");
					// Uses the nested "top3And100" block when present, otherwise the "data" block
					// itself.
					data = data.GetGSData("top3And100") ?? data;
					var rows = new List<Rank>();
					// Rows from "first" come before rows from "data"; a missing list counts as
					// empty, and a missing rank or score becomes 0.
					foreach (string part in new[] { "first", "data" })
						foreach (GSData row in data.GetGSDataList(part) ?? new List<GSData>())
							rows.Add(new Rank { rank = row.GetInt("rank") ?? 0, nickname = row.GetString("userName"), score = row.GetInt("score") ?? 0,
								myself = row.GetString("userId") == board.GetString("userID") });
					infos[type + "List"] = rows;
					// Whichever board answers first only stores its list; e.g. "level" arrives,
					// Count is 1, return; then "distance" arrives, Count is 2 and both are saved
					// together.
					if (infos.Count < 2) return;
					DataManager.Instance.rankingData = JsonConvert.SerializeObject(infos);
					RankingList list = FindObjectOfType<RankingList>();
					if (list != null) list.SetRankingList();
				});
			}
		}
		
		private void OnDestroy(){

		}
		
		/// <summary>
		/// The key is not consulted; off Android every key reports ready.
		/// </summary>
		public bool IsVideoAdReady(string adkey) {
			if (Application.platform == RuntimePlatform.Android) {
				//Ads
                return ExampleAd.GetInstance().getVideoFlag();
            }
            return true;
		}

		void OnFinishAds(string adkey, bool isSkipMission = false){
			// Records when this key's ad last ended, under the key plus "Time".
			PlayerPrefs.SetString (adkey+"Time", MiveVexUtil.ToJavascriptTicks (DateTime.UtcNow).ToString ());
			
			// Revive ads stamp the time but never count toward a pack offer.
			if(adkey == AdKeyRevive || adkey == AdKeyReviveWall) {
				return;
			}
			
			ShowPackageOfferByAdCount(adkey);
		}

		public void ShowPackageOfferByAdCount(string adkey) {
			// The count is read before it is raised, so with an interval of 3 the stored values 3,
			// 6, … trigger the offer, which is on the 4th, 7th, … view; a stored 0 never triggers.
			int view_count = PlayerPrefs.GetInt(adkey, 0);
			if(view_count !=0 && view_count % GlobalProperties.ShowPackageBuyPerViewAdsCount == 0) {
				ShowPackageOfferPopup(adkey);
			}
			PlayerPrefs.SetInt(adkey, view_count+1);
		}
		
		public void ShowInter()
		{
            Debug.Log("show inter -----------");
			// Interstitials are only shown on Android and only when the SDK reports one loaded.
			if (Application.platform == RuntimePlatform.Android)
			{
				if (ExampleAd.GetInstance().getIntersFlag())
				{
					ExampleAd.GetInstance().showInterstitialAd();
				}
            
			}
		}
		
		public void ShowRewardedAds(string adkey, Action<ShowResult> resultHandler , bool isSkipMission = false){
			// When no video is ready the handler is never invoked, so callers get no result at
			// all.
			if(IsVideoAdReady(adkey))
        	{
				//请求成功弹出视频
	       		if(Application.platform == RuntimePlatform.WindowsEditor)
				{
					// In the Windows editor the video counts as watched at once, with no SDK call.
					resultHandler.Invoke (ShowResult.Finished);
					OnFinishAds (adkey, isSkipMission);
        		}
				else
				{
					ExampleAd.GetInstance().playVideoSample(delegate (Martian.ADResult result){    
			              // Do any logic requires (for example unlock a level, give some coins etc.)
			              if(result == Martian.ADResult.Success)
			              {
			                  resultHandler.Invoke (ShowResult.Finished);
			                  OnFinishAds (adkey, isSkipMission);
			                  Debug.Log("播放视频成功");
			              }
			              else
			              {
			                  resultHandler.Invoke (ShowResult.Failed);
			                  // A failed play still stamps the time and counts as a view for the
			                  // offer.
			                  OnFinishAds (adkey, isSkipMission);
			                  Debug.Log("播放视频失败");
			              }
			        });
					// Logged right after the play request, not after the result callback.
					Debug.Log("展示视频");
				}
        	}
		
		}

//		--ShowPopup :
//
//		--A. 구매기회 제공하는 ad 리스트:
//		1) 코인 두배(+문구 변경)
//		2) 클리어 실패 시 파워업 팝업(광고보고 재시작-> 부활)
//		3) 클리어 실패 시 파워업 팝업(광고보고 건너뛰기-> 건너뜀)
//
//		--B. 구매기회제공(A) 발동 조건: 광고를 일정 횟수 보면 노출
		public void ShowPackageOfferPopup(string adkey)
		{
			// Without game data there is no save to check ownership against, so nothing is
			// offered.
			if (!GameDataManager.IsExist())
				return;
			
			//이 팩 중 단 하나라도 활성화되면 옵션에 노출

			if (adkey.Equals(AdKeyDoubleCompleteReward) && !GameDataManager.Instance.userData.double_coin_pack && !GameDataManager.Instance.userData.total_pack) {
				//Offer Coin Twice Pack
				Debug.Log("Offer Coin Twice Pack");
				// Each branch offers only when neither the single pack nor the total pack is
				// owned, and at most one pack is offered per call; other keys, such as the wall
				// keys, offer nothing.
				ImagePopupContainer.Instance.ShowSpecificPackOffer(INAppPurchaseData.double_coin_pack);
				return;
			} else if (adkey.Equals(AdKeyRevive) && !GameDataManager.Instance.userData.revival_pack && !GameDataManager.Instance.userData.total_pack) {
				//Offer Revive Pack
				Debug.Log("Offer Revive Pack");
				ImagePopupContainer.Instance.ShowSpecificPackOffer(INAppPurchaseData.revival_pack);
				return;
			} else if (adkey.Equals(AdKeyAdBalloon) && !GameDataManager.Instance.userData.mission_pack && !GameDataManager.Instance.userData.total_pack) {
				//Offer Mission Pack
				Debug.Log("Offer Mission Pack");
				ImagePopupContainer.Instance.ShowSpecificPackOffer(INAppPurchaseData.mission_pack);
				return;
			}
		}
		
		public void UserCustomEvent(string eventName)
		{
            // Off Android the event is only written to the log.
            if(Application.platform != RuntimePlatform.Android)
            {
                //game statistics 
                Debug.Log("game statistics: "+eventName);
            }
		}
	}
}
