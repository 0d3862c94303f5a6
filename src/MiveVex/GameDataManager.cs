using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MovementEffects;
using MiveVex.Event;
using MiveVex.Achievement;
using MiveVex.Manager;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using Newtonsoft.Json;
using MiveVex.UI;
using CnSDK;

namespace MiveVex {
	public enum GameVersion {
		LocalData,
		GameSparks
	}

	public class GameDataManager : Singleton<GameDataManager>, DataManagerBase {
		
		GameVersion gameVersion = GameVersion.LocalData;
		public GameVersion Version { get { return gameVersion; } set { gameVersion = value; } }

		public bool isTutorial { get; set; }

		public bool isGameOver { get; set; }
		public bool editorRunningNoTutorial;
		public int totalJewel { get; protected set; }
		public CurrencyManager currencyManager;

		#region Coin 变更时必须进行的操作
		int _totalCoin;

		LargeNum largeCoin;
		
		public string GetLargeCoin ()
		{
			return largeCoin.ToShortString ();
		}

		public string GetLargeCoinStringN ()
		{
			return largeCoin.ToStringN ();
		}

		public bool LargerOrEqualsThan (long value) 
		{
			return this.LargerOrEqualsThan (value.ToString ());
		}

		public bool LargerOrEqualsThan (string value) 
		{
			if (largeCoin.Equals (new LargeNum (value))) return true;
			return largeCoin.LargerThan (new LargeNum (value));
		}

		public bool LitterThan (ulong value) {
			return largeCoin.LitterThan (value);
		}

		public bool EqualsCoin (string value) {
			return largeCoin.Equals (new LargeNum (value));
		}

		#endregion
			
		public int Score { get; set; }
		public int CurrTotalScore { get; set; }

		public string SetCoinString (string coin) 
		{
			var lCoin = new LargeNum (coin);
			return lCoin.ToShortString ();
		}

		public int totalKeys { get; protected set; }
		public int ingameTotalCoin { get; protected set; }

		public void RemoveingameTotalCoin(){
			this.ingameTotalCoin = 0;
		}

		public int ingameTotalArtifactCount { get; protected set; }
		public int ingameTotalClearKey { get; protected set; }
		public int missionCompleteCoinReward { get; protected set; }

		public int missionCompleteJewelReward { get; protected set; }
		public int ingameDistance { get; protected set; }

		public int ingameTotalScore { get; protected set; }
		public UserData userData { get; protected set; }
		public ChapterData chapterData { get; protected set; }
		public BoardData[] boardArray { get; protected set; }
		public CharacterData[] characterArray { get; protected set; }

		//广告箱的当前实例。没有进入原来的设计..
		public AdBox _currentAdBox { get; protected set; }
		public AdBox CurrentAdBox { 
			get
			{
				if (_currentAdBox == null)
				{
					if (this.adBoxDic == null)
					{
						return null;
					}
					AdBox adBox = null;
					foreach (KeyValuePair<AdBox.AdBoxType, AdBox> current in this.adBoxDic)
					{
						if (adBox == null)
						{
							adBox = current.Value;
						}
						else
						{
							if (current.Value.endDate < adBox.endDate)
							{
								adBox = current.Value;
							}
						}
					}
					this._currentAdBox = adBox;
					return adBox;
				}
				return this._currentAdBox; 
			}
			protected set { this._currentAdBox = value; }
		}

		Dictionary<AdBox.AdBoxType, AdBox> adBoxDic;
		
		public AdBox GetAdBoxByType (AdBox.AdBoxType type)
		{
			if (this.adBoxDic == null)
			{
				return null;
			}
			AdBox result = null;
			this.adBoxDic.TryGetValue(type, out result);
			return result;
		}
		
		public void ChangeCurrentAdBox (AdBox.AdBoxType type)
		{
			this._currentAdBox = this.GetAdBoxByType(type);
		}

		public void ReviveByJewel (int currentReviveJewel)
		{
			SaveJewelToRepositiory(-(currentReviveJewel),"revive");
		}

		public int coinMultiplier { get; private set; }

		#region 判断是否是旧用户，删除正确版本后移除这一部分

		const string TOTAL_COMPLETE_ACHIEVEMENT = "totalCompleteAchievement";
		const string TOTAL_COLLECTED_STARS = "totalCollectStars";
		const string BUY_MISSION_PACKAGE = "buyMissionPackage";
		const string HIGH_DISTANCE = "highDistance";
		const string FIRST_LOADING = "FIRST_LOADING_SEASON2";
		const string COMPLETE_CHAPTER1 = "COMPLETE_CHAPTER1";

		#endregion

		public const string PLAYER_FB_LIKE = "PLAYER_FB_LIKE";
		public const string PLAYER_INSTAGRAM_LIKE = "PLAYER_INSTAGRAM_LIKE";
		public const string PLAYER_TWITTER_LIKE = "PLAYER_TWITTER_LIKE";

		#region PlayerPrefs的Key值

		private string SELECTED_MISSION_KEY1 { get { 
				if( userData != null ){
					return "selectedMission1_" + userData.selectChapterID;
				}else {
					return "selectedMission1_0";
				}
			} 
		}
		private string SELECTED_MISSION_KEY2 { get { 
				if( userData != null ){
					return "selectedMission2_" + userData.selectChapterID;
				}else {
					return "selectedMission2_0";
				}
			}
		}
		private string SELECTED_MISSION_KEY3 { get { 
				if( userData != null ){
					return "selectedMission3_" + userData.selectChapterID;
				}else {
					return "selectedMission3_0";
				}
			}
		}
		private string ChapterHighDistanceKey (int chapterIndex)
		{
			return "chapter" + chapterIndex + "HighDistance";
		}
		private string ChapterHighScoreKey (int chapterIndex)
		{
			return "chapter" + chapterIndex + "HighScore";
		}

		#endregion

		public static bool IsOldTutorialComplete
		{
			get { 
				if (PlayerPrefs.GetInt (FIRST_LOADING, 1) != 0) {
					return false;
				} else {
					return true;
				}
			}
		}

		public string NEW_ARTIFACT(int chapterID)
		{
			if (userData != null) {
				return ("new_art_" + chapterID);
			} else {
				return ("new_art_0");
			}
		}

		public bool isFirstDie { get; set; }

		public bool IsBillingInitialized {
			get {
				return false;
			}
		}

		public List<GalleryPieceParentPare> collectedImagePieces { get; set; }

		public object Jarray {
			get;
			private set;
		}

		OSNotificationPayload _runningNotiPayload;
		int coinAddIndex;

		protected override void Awake()
		{
			GameObject.DontDestroyOnLoad(this);
			base.Awake();

			isTutorial = false;
			CurrTotalScore = 100;

			//加载资产
			largeCoin =new LargeNum(PlayerPrefs.GetString("flip_larget_coin", GlobalProperties.DefaultCoin.ToString()));
			TableManager.Instance.ParseCharacter();
			TableManager.Instance.ParseCharacterLevel();
			TableManager.Instance.ParseBoard();
			TableManager.Instance.ParseCoinAdditionTable();
			TableManager.Instance.ParseLevelCostTable();
			DataManager.Instance.SaveGlobalProperties();

			DataManager.Instance.SetChapterData();
			MissionQuestsurfaceArray = DataManager.Instance.GetMissionQuestsurface();
			LevelConfigurationTableArray = DataManager.Instance.GetLevelConfigurationTable();
			NewLevelConfigurationTableArray = DataManager.Instance.GetNewLevelConfigurationTable();
			CumulativeAchievementsArray = DataManager.Instance.GetCumulativeAchievements();
			EndLessLevelTaskArray = DataManager.Instance.GetEndLessLevelTaskTable();
			PlayerSkills = DataManager.Instance.GetPlayerSkill();
			PlayerEXP = DataManager.Instance.GetPlayerExps();
			DataManager.Instance.SetPlayerData();

			Application.targetFrameRate = 60;

			//日志
			Application.logMessageReceivedThreaded -= HandleLog;
			Application.logMessageReceivedThreaded += HandleLog;

			GSMessageHandler._AllMessages = HandleGameSparksMessageReceived;

			collectedImagePieces = new List<GalleryPieceParentPare>();

			var id_platform = Application.platform;
			if (DataManager.Instance.GetPlayerName () == "") {
				string _name = "";
				string _characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
				for(int i=0; i < 8; i++){
					int _cAt = UnityEngine.Random.Range(0, 36);
					string _c = _characters.Substring(_cAt, 1);
					if(_name.IndexOf(_c) != -1){ i--; continue; }
					_name += _c;
				}
				DataManager.Instance.SetPlayerName("玩家_"+_name);
			}
		}

		private void HandleGameSparksMessageReceived(GSMessage message)
		{
			HandleLog("MSG:" + ((GSTypedResponse)message).JSONString);
		}

		public void HandleLog(string logString)
		{
			GS.GSPlatform.ExecuteOnMainThread(() => { HandleLog(logString, null, LogType.Log); });
		}

		void HandleLog( string logString , string stackTrace , LogType logType ){
		}

		void Start ()
		{
			StartLoginCheck ();


			this._runningNotiPayload = null;

			if (Application.platform == RuntimePlatform.Android)
			{
				this.CNSDKInit();
			}
		}
		void OnApplicationPause (bool pause)
		{
			if (pause) OnApplicationQuit ();
		}

		void OnApplicationQuit ()
		{
			DataManager.Instance.SetQuitGame (DateTime.UtcNow.ToJavascriptTicks ().ToString ());
		}

		private void CNSDKInit(){
			//初始化CNSDK
			ASCSDKInterface.Instance.Init ();
		}

		public void CionMoveToZero(){
			this.ingameTotalCoin = 0;
		}

		void StartLoginCheck ()
		{
			if( PlayerPrefs.GetInt( "isReset" , 0 ) == 1 )
			{
				this.GetUserDataFromGS( () => {
					IntroAnimationCheck ( LoadMainScene );
				}, false);
			}
			else
			{
				if (SceneManager.GetActiveScene ().name.Equals ("Intro")) {
					Debug.Log("如果您已经登录，并且是introssine，将会获取用户数据，然后在动画结束时将其移动到网址");
					this.GetUserDataFromGS ( () => {
						IntroAnimationCheck( LoadTutorialOrMainScene );
					},false);
				} else {
					Debug.Log("如果您是登录的主片段，则装入用户数据并载入更多");
					this.GetUserDataFromGS(() => {
						LoadMainScene();
					});
				}
			}
		}

		public void LoadTutorialScene()
		{
			LoadingSceneManager.LoadScene ("Opening");
		}

		public void LoadMainScene ()
		{
			Debug.Log("加载场景+++++++ main_runtime");
			LoadingSceneManager.LoadScene ("main_runtime", ()=>{
				if( SoundManager.IsExist() ){
					SoundManager.Instance.PlayMainBackground();
				}
			});
		}

		private void DelayLoadingMain (System.Action completeCallBack)
		{
			Timing.CallDelayed (1.5f, completeCallBack);
		}

		private void IntroAnimationCheck (System.Action completeCallBack)
		{
			StartCoroutine (CoIntroAnimationCheck (completeCallBack));
		}

		private void LoadTutorialOrMainScene ()
		{
			PlayerPrefs.SetInt ("isReset", 0);

			if (Tutorial.IsAllComplete ()) {
				LoadMainScene ();
			} else {
				LoadTutorialScene ();
			}
		}

		private void ShowLoginBtns(){
			InitLoginCanvas ();
			var loginBtnCanvas = GameObject.Find ("Canvas").GetComponentInChildren<CanvasGroup> () as Component;
			var gameCenterBtn = loginBtnCanvas.transform.Find ("GameCenter Btn").GetComponent<Button> ();
			var fbBtn = loginBtnCanvas.transform.Find ("Facebook Btn").GetComponent<Button> ();
			var guestBtn = loginBtnCanvas.transform.Find ("Guest Btn").GetComponent<Button> ();
			var iOSLogo = loginBtnCanvas.transform.Find ("IOS Login LOGO");
			var aOSLogo = loginBtnCanvas.transform.Find ("AOS Login LOGO");
			//是否是IOS登陆按钮显示
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer) {
				iOSLogo.gameObject.SetActive (false);
				aOSLogo.gameObject.SetActive (false);
			} else {
				iOSLogo.gameObject.SetActive (false);
				aOSLogo.gameObject.SetActive (true);
			}
			gameCenterBtn.gameObject.SetActive (false);
			fbBtn.gameObject.SetActive (false);
			guestBtn.onClick.AddListener (CNLogin);

		}

		private void CNLogin(){
			HideLoginCanvas ();
			this.GuestLogin(()=>{
				this.LoadTutorialOrMainScene();
			});
		}

		private void InitLoginCanvas()
		{
			if (SceneManager.GetActiveScene().name.Equals ("Intro")) {
				var intro = GameObject.Find ("Canvas");

				if (intro != null) {
					var loginBtnCanvas = intro.GetComponentInChildren<CanvasGroup> ();

					if (intro != null) {
						loginBtnCanvas.alpha = 1f;
						loginBtnCanvas.blocksRaycasts = true;
					}
				}
			}
		}

		private void HideLoginCanvas()
		{
			if (SceneManager.GetActiveScene().name.Equals ("Intro")) {
				var intro = GameObject.Find ("Canvas");

				if (intro != null) {
					var loginBtnCanvas = intro.GetComponentInChildren<CanvasGroup> ();

					if (intro != null) {
						loginBtnCanvas.alpha = 0f;
						loginBtnCanvas.blocksRaycasts = false;
					}
				}
			}
		}

		public void LogOut()
		{
			GS.Reset ();
			PlayerPrefs.SetInt ("isReset", 1);
			LoadingSceneManager.LoadScene ("intro");
			Destroy (TableManager.Instance.gameObject);
			Destroy (SoundManager.Instance.gameObject);
			Destroy (this.gameObject);
		}

		private IEnumerator CoIntroAnimationCheck (System.Action completeCallBack)
		{
			var intro = GameObject.Find ("intro");
			var ppp = GameObject.Find ("Canvas/PrivacyPolicyPanel_Portrait");
			float startTime = Time.timeSinceLevelLoad;
			float endTime = 10;

			while (intro.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime <= 1f || ppp.activeSelf) {
				yield return null;
				if (Time.timeSinceLevelLoad - startTime > endTime && !ppp.activeSelf) {
					break;
				}
			}
			if (completeCallBack != null) {	
				completeCallBack ();
			}
		}
		/**
		 * 使用游客账号进入游戏
		 * */
		public void GuestLogin(System.Action callback)
		{
			GetUserDataFromGS(callback);
		}

		public void UpdateCoin ()
		{
		}

		public virtual void GetUserDataFromGS (System.Action callback, bool gameServiceLogInToo = false)
		{
			SetUserDataFromServer(null, callback);

			coinMultiplier = 1;

			ingameDistance = 0;
			ingameTotalScore = 0;
			ingameTotalCoin = 0;
			ingameTotalArtifactCount = 0;
			ingameTotalClearKey = 0;

			_startTime = Time.timeSinceLevelLoad;
			_runningTime = Time.timeSinceLevelLoad;
			_lastUpdateTime = Time.timeSinceLevelLoad;
			_runForSecondsAchievementID = AchievementGameEventType.RunForSeconds;

			isFirstDie = true;
		}

		float _startTime;
		float _runningTime;
		float _lastUpdateTime;
		float _updateAchievementInterval = 5f;
		AchievementGameEventType _runForSecondsAchievementID;

		#region 当前游戏数据
		public MissionQuestsurface[] MissionQuestsurfaceArray;
		public CumulativeAchievements[] CumulativeAchievementsArray;
		public LevelConfigurationTable[] LevelConfigurationTableArray;
		public NewLevelConfigurationTable[] NewLevelConfigurationTableArray;
		public EndLessLevelTask[] EndLessLevelTaskArray;
		public PlayerExp[] PlayerEXP;
		public PlayerSkill[] PlayerSkills;

		//任务列表
		public MissionQuestsurface GetMissSurface(int id){
			for (int i = 0; i < MissionQuestsurfaceArray.Length; i++)
			{
				if (MissionQuestsurfaceArray[i].id == id)
				{
					return MissionQuestsurfaceArray[i];
				}
			}
			return null;
		}
		public LevelConfigurationTable GetLevelTable(int id){
			for (int i = 0; i < LevelConfigurationTableArray.Length; i++)
			{
				if (LevelConfigurationTableArray[i].id == id)
				{
					return LevelConfigurationTableArray[i];
				}
			}
			return null;
		}
		public CumulativeAchievements GetCumulativetable(int id){
			for (int i = 0; i < CumulativeAchievementsArray.Length; i++)
			{
				if (CumulativeAchievementsArray[i].id == id)
				{
					return CumulativeAchievementsArray[i];
				}
			}
			return null;
		}

		private void SetUserDataFromServer (LogEventResponse response, System.Action callback)
		{
			totalJewel = PlayerPrefs.GetInt ("flip_jewel", GlobalProperties.DefaultJewel);

			//玩家数据
			if (MainSetting.IsExist ()) {
				MainSetting.Instance.SetUserData ();
			}

			chapterData = new ChapterData ();
			chapterData.chapterList = new List<Chapter> ();
			chapterData.chapterList = DataManager.Instance.chapterData;
			chapterData.SortBySortingOrder ();
			Chapter.chapterArray = chapterData.chapterList.ToArray ();
			chapterLevels = DataManager.Instance.SetChapterLevelData ();
			boardArray = DataManager.Instance.SetBoardData ();
			characterArray = DataManager.Instance.SetCharacterData ();
			adBoxDic = DataManager.Instance.SetAdBox();

			TableManager.Instance.parseTable ();

			Debug.Log ("设置本地化数据完成++++++++___");

			if( callback != null ){ callback(); }
		}

		public void SetUserData (UserData _userData)
		{
			userData = _userData;
		}

		public void FixedUpdate()
		{
			if( LevelManager.IsExist() && LevelManager.Instance.isActiveAndEnabled && GameManager.IsExist () && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress ){
				_runningTime += Time.fixedDeltaTime;
				if (_lastUpdateTime + _updateAchievementInterval < _runningTime) {
					_lastUpdateTime = _runningTime;
				}
			}
			try {
				LuckyTurntableCountDown = UpdateTurntableRewardCountDown();
			} catch (Exception e) {
				Debug.Log (e.Message);
			}
		}

		#endregion

		public void Revive(){
			isFirstDie = false;
			GlobalProperties.currentReviveJewel = GlobalProperties.currentReviveJewel * GlobalProperties.reviveJewelMultiplierPerDie;
		}

		public void ResetIngameData()
		{
			GlobalProperties.currentReviveJewel = GlobalProperties.reviveJewel;
			ingameDistance = 0;
			ingameTotalScore = 0;
			ingameTotalCoin = 0;
			ingameTotalClearKey = 0;
			ingameTotalArtifactCount = 0;
			missionCompleteCoinReward = 0;
			missionCompleteJewelReward = 0;
			ItemComponent.adBoxCollectCount = 0;
			_startTime = Time.timeSinceLevelLoad;
			_runningTime = Time.timeSinceLevelLoad;
			_lastUpdateTime = Time.timeSinceLevelLoad;
			isFirstDie = true;

			collectedImagePieces.Clear ();
		}

		public void InitIngameDataToNextLevel (LevelManager.MaintainedData data) {
			ingameTotalCoin = data.currentCoin;
		}

		public void SetMultiplierByCombo (int combo)
		{
			coinMultiplier = 1;
		}

		#region 获得金币

		public void ObtainBronzeCoin ()
		{
			//同金币价格×倍数"
			int goldAmount = GlobalProperties._bronzeCoinPrice * coinMultiplier;
			ObtainCoin (goldAmount);
		}

		public void ObtainSilverCoin ()
		{
			int goldAmount = GlobalProperties._silverCoinPrice * coinMultiplier;
			ObtainCoin (goldAmount);
		}

		public void ObtainGoldCoin ()
		{
			int goldAmount = GlobalProperties._goldCoinPrice * coinMultiplier;
			ObtainCoin (goldAmount);
		}
		public void ObtainCoin ( int addedCoin )
		{
			int currTotalCoin = ingameTotalCoin;
			ingameTotalCoin += addedCoin;
			InGameUICanvasComp.Instance.UpdateCoin(currTotalCoin,ingameTotalCoin,coinMultiplier);

			EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetALotOfCoin, addedCoin, AchievementTypes.AddProgress));
		}
		public void ObtainCoinReward ( int addedCoin )
		{
			int b = this.ingameTotalCoin;
			this.ingameTotalCoin += addedCoin;
			InGameUICanvasComp.Instance.UpdateCoin(b, this.ingameTotalCoin, this.coinMultiplier);
		}

		// A finished mission's coins are kept for the run's end (banked with the run, doubled by Double); its jewels are
		// paid at once.
		public void ObtainMissionReward ( SnowRunAchievement mission )
		{
			if (mission.RewardType == RewardType.CoinOnly)
				missionCompleteCoinReward += mission.GetCompleteRewardPoint();
			else
				AddJewel(mission.GetCompleteRewardPoint());
		}

		public void ObtainPenguinGold () {
			int goldAmount = GlobalProperties.GetIntWithPlayerPrefs("PenguinCoinAmount", 500);
			int last = this.ingameTotalCoin;
			this.ingameTotalCoin += goldAmount;
			InGameUICanvasComp.Instance.UpdateCoin(last, this.ingameTotalCoin, this.coinMultiplier);

			EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetALotOfCoin, goldAmount, AchievementTypes.AddProgress));
		}

		#endregion
		#region 获得广告奖励
		public void DoubleWithAd(Action successCallback,Action failCallback){
			AdManager.Instance.ShowRewardedAds ("rewardedVideo", (result) =>
				{
					switch (result)
					{
						case ShowResult.Finished:
							Debug.Log("The Double complete ad was successfully shown.");
							//此处未处理小数点的解析
							AddCoin(this.ingameTotalCoin + this.missionCompleteCoinReward);
							this.ingameTotalCoin = this.ingameTotalCoin + this.ingameTotalCoin + this.missionCompleteCoinReward + this.missionCompleteCoinReward;
							successCallback ();
							break;
						case ShowResult.Skipped:
							Debug.Log("The Double complete ad was skipped before reaching the end.");
							failCallback();
							break;
						case ShowResult.Failed:
							Debug.LogError("The Double complete ad failed to be shown.");
							failCallback();
							break;
					}
				}, false);
		}

		public void DoubleWithNoAdd(Action successCallback){
			int a = this.ingameTotalCoin + this.missionCompleteCoinReward;
			this.ingameTotalCoin = this.ingameTotalCoin + this.ingameTotalCoin + this.missionCompleteCoinReward + this.missionCompleteCoinReward;
			SaveCoinToRepositiory(a, "double_coin");
			successCallback ();

		}

		#endregion
		#region 文物
		public int ObtainArtifact(){
			EventManager.TriggerEvent(new AchievementEvent (AchievementGameEventType.GetArtifact, 1, AchievementTypes.AddProgress));
			GalleryImagePiece piece = GetRandomImagePiece ();
			if (!piece.isCollected) {//if not collected
				PlayerPrefs.SetInt(NEW_ARTIFACT(userData.selectChapterID), 1);
				ingameTotalArtifactCount = ingameTotalArtifactCount + 1;
				piece.isCollected = true;
				DataManager.Instance.SaveChapterData();
			}
			piece.isCollected = true;
			GalleryImage image = piece.parentImage;

			//加入collected_images
			try{
				GalleryImagePiece piece_clone = JsonUtility.FromJson<GalleryImagePiece>(JsonUtility.ToJson(piece));
				GalleryImage image_clone = JsonUtility.FromJson<GalleryImage>(JsonUtility.ToJson(image));
				image_clone.pieceList = new List<GalleryImagePiece>();
				foreach(GalleryImagePiece iir in image.pieceList){
					GalleryImagePiece one = JsonUtility.FromJson<GalleryImagePiece>(JsonUtility.ToJson(iir));
					image_clone.pieceList.Add(one);
				}
				GalleryPieceParentPare ppp = new GalleryPieceParentPare(image_clone,piece_clone);
				collectedImagePieces.Add(ppp);
			}catch(Exception e){
				Debug.Log(e.ToString());
				GalleryPieceParentPare ppp = new GalleryPieceParentPare(image,piece);
				collectedImagePieces.Add(ppp);
			}

			return ingameTotalArtifactCount;
		}

		#endregion

		public void ObtainAdBox(AdBox.AdBoxType type)
		{
			AdBox adBox = new AdBox();
			adBox.type = (int)type;
			adBox.startDate = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
			adBox.endDate = DataManager.Instance.AddMinute((int)adBox.type);
			this._currentAdBox = adBox;
			this.SetAdbox(adBox, type);
			DataManager.Instance.SaveAdBox(adBox);
		}

		public void SetAdbox(AdBox adBox, AdBox.AdBoxType type){
			if (!this.adBoxDic.ContainsKey(type))
			{
				this.adBoxDic.Add(type, this._currentAdBox);
			}
			long num = (long) MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);
			// The box's local notification fires when it opens.
			if (num < adBox.endDate)
				NotificationManager.Instance.Regist((adBox.endDate - num) / 1000, adBox.type);
		}

		public void DeleteAdBox(Action success,Action failed)
		{
			var box = CurrentAdBox;
			if (box == null) { if (failed != null) failed (); return; }
			adBoxDic.Remove ((AdBox.AdBoxType)box.type);
			PlayerPrefs.DeleteKey ("flip_adbox_data" + box.type);
			_currentAdBox = null;
			if (success != null) success ();
		}

		public void ViewAdToReduceAdboxEndTime(Action callback = null)
		{
			TimeSpan timeSpan = new TimeSpan (0, 0, 400, 0);

			var _timeSpan = timeSpan.Ticks / 10000;
			CurrentAdBox.endDate -= _timeSpan;

			var currentTime = MiveVexUtil.ToJavascriptTicks (DateTime.UtcNow);
			if (currentTime < this._currentAdBox.endDate) {
				NotificationManager.Instance.Regist ((this._currentAdBox.endDate - currentTime) / 1000, (int)this._currentAdBox.type);
			}

			if (callback != null)
				callback ();

			DataManager.Instance.SaveAdBox(this.CurrentAdBox);
		}

		public void ShakeIphone(int time)
		{
			#if UNITY_IOS || UNITY_IPHONE
			if (this.IsOpenShake ()) {
				SwiftShake.CreateShaker ().StartShaking ();
			}
			#endif
		}

		public bool IsOpenShake(int isOn = 0)
		{
			string playerPref = "Iphone_shake_Andorid";
			if (!PlayerPrefs.HasKey(playerPref))
			{
				PlayerPrefs.SetInt(playerPref, 1);
			}
			if (isOn == 0)
			{
				return PlayerPrefs.GetInt(playerPref) == 1;
			}
			PlayerPrefs.SetInt(playerPref, isOn);
			return isOn == 1;
		}

		public bool IsLevelUpAvailable()
		{
			if( TableManager.Instance.characterLevelTables.Count <= 0 ){ return false; }
			bool result = false;
			CharacterData[] characterArray = this.characterArray;
			for (int i = 0; i < characterArray.Length; i++)
			{
				CharacterData characterData = characterArray[i];
				if (characterData.isBuy && 
					characterData.IsMaxLevel() == false  )
				{
					var nextLevelInfo = characterData.GetNextLevelInfo();
					if( LargerOrEqualsThan(nextLevelInfo.priceCost.ToString()) )
					{
						result = true;
						break;	
					}
				}
			}
			return result;
		}

		public void OpenAdBox(Action<AdBoxReward> successCallback = null,Action<string> failCallback = null)
		{
			int type = this._currentAdBox.type;
			AdBoxReward adBoxReward = JsonHelper
				.DeserializeToList<AdBoxReward> (Resources.Load<TextAsset>(@"RewardAdBox").ToString()).Find((AdBoxReward o) => o.type == this._currentAdBox.type);
			this.adBoxDic.Remove((AdBox.AdBoxType)this._currentAdBox.type);

			PlayerPrefs.DeleteKey("flip_adbox_data" + CurrentAdBox.type);

			this._currentAdBox = null;
			SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.OpenAdBox, this.transform.position);
			//可变
			int coin = 0;

			coin = BoxProbability.Instance.CalculateBoxProbablity(type);

			adBoxReward.coin = coin;
			AddCoin(coin);
			SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.CoinRewards);
			if (successCallback != null)
			{
				successCallback(adBoxReward);
			}
		}



		public void UpdateScore (int score)
		{
			if (userData.GetSelectedChapter ().isInfinityMode) {
				ingameDistance = score;
			} else {
				ingameDistance = Mathf.Clamp (score, 0, userData.GetSelectedChapter ().goalDistance);
			}
		}
		public int GetDistance(){
			return this.ingameDistance;
		}
		public int GetIngameTotalScore()
		{
			return this.ingameTotalScore;
		}




		public void AddCoinByTest(int coin){
			SaveCoinToRepositiory (coin,"add_coin_test");
		}

		public void AddIngameCollectedCurrencies (int coinAmount, int jewelAmount , string reason , System.Action callback) {
			Debug.Log ("金币结算 ========================================================" + coinAmount);
			DataManager.Instance.SaveChapterData();
			DataManager.Instance.AddIngameCollectedCurrencies (coinAmount , jewelAmount , "" , callback );
		}

		public void SaveCoinToRepositiory( int addAmount , string reason = null)
		{
			Debug.Log ("金币结算 ========================================================" + addAmount);
			if (addAmount >= 0) { 
				SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.CoinRewards);
				AddCoin (addAmount); 
			} else { 
				ReduceCoin (-addAmount); 
			}
		}

		public int SaveJewelToRepositiory(int addAmount , string reason = null)
		{
			Debug.Log ("钻石结算 ========================================================" + addAmount);
			if (addAmount >= 0) {
				SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.JewelRewards);
				AddJewel (addAmount); 
			} else { 
				ReduceJewel (-addAmount); 
			}
			return this.totalJewel;
		}

		public void SaveIngameData (){
		}



		#region 得到小游戏金币奖励

		public void AddMinigameCompleteCoin () {
			var a = this.ingameTotalCoin;
			AddCoin(GlobalProperties.minigameCoin);
			this.ingameTotalCoin = this.ingameTotalCoin + GlobalProperties.minigameCoin;
			InGameUICanvasComp.Instance.UpdateCoin(a, this.ingameTotalCoin, this.coinMultiplier);

		}

		#endregion


		public int TotalCompleteAchievement () {
			return PlayerPrefs.GetInt (TOTAL_COMPLETE_ACHIEVEMENT , 0);
		}

		public int TotalCollectStars () {
			return PlayerPrefs.GetInt (TOTAL_COLLECTED_STARS , 0);
		}

		public bool IsBuyMissionPackage () {
			//购买任务包还是购买总包
			return userData.mission_pack || userData.total_pack;
		}

		// Each chapter keeps its own three slots.
		string[] SELECTED_MISSION_KEYS => new[] { SELECTED_MISSION_KEY1, SELECTED_MISSION_KEY2, SELECTED_MISSION_KEY3 };

		public SnowRunAchievement GetSelectedMission (int index) {
			if (index < 0 || index >= SELECTED_MISSION_KEYS.Length) return null;
			string json = PlayerPrefs.GetString (SELECTED_MISSION_KEYS [index], "");
			return json == "" ? null : JsonUtility.FromJson<SnowRunAchievement> (json);
		}

		public void SetSelectedMission (int slotIndex, SnowRunAchievement achievement) {
			PlayerPrefs.SetString (SELECTED_MISSION_KEYS [slotIndex], achievement == null ? "" : JsonUtility.ToJson (achievement));
		}

	    public void SaveAllSelectedMission () {
			for (int i = 0; i < SELECTED_MISSION_KEYS.Length; i++)
				SetSelectedMission (i, AchievementManager.Instance.selectedAchievement [i]);
	    }

		public int GetHighTotalScore (int chapterIndex)
		{
			return (int)chapterData.GetChapterByID(chapterIndex).highScore;
		}

		public int GetHighDistance (int chapterIndex) {
			return (int)chapterData.GetChapterByID(chapterIndex).highDistance;
		}

		public int GetHighDistance () {
			return PlayerPrefs.GetInt (HIGH_DISTANCE, 0);
		}

		public void SetHighDistance (int distance) {
			PlayerPrefs.SetInt (HIGH_DISTANCE, distance);
		}

		/// <summary>
		/// The server board of endless distances (AdManager.UploadRankInfo posts "distance" runs to it too).
		/// </summary>
		const string INFINITY_LEADERBOARD = "distance";

		/// <summary>
		/// Asks the server for this week's endless board.
		/// </summary>
		public void GetInfinityLeaderboard(Action<GSData> callback)
		{
			new LogEventRequest ().SetEventKey ("getInfinityLeaderboard").SetEventAttribute ("leaderboard", INFINITY_LEADERBOARD).Send (response => {
				if (response.HasErrors) HandleLog (response.Errors.JSON);
				else callback (response.ScriptData);
			});
		}

		/// <summary>
		/// The chapter keeps its best distance and score (its stage progress, and the new-record
		/// marker of its next run).
		/// </summary>
		public void SetHighDistance (int chapterIndex, int distance, int totalScore)
		{
			Chapter chapter = chapterData.GetChapterByID(chapterIndex);
			chapter.highDistance = Mathf.Max(chapter.highDistance, distance);
			chapter.highScore = Mathf.Max(chapter.highScore, totalScore);
			DataManager.Instance.SaveChapterData();
			if (chapter.isInfinityMode)
				new LogEventRequest ().SetEventKey ("postInfinityDistance").SetEventAttribute ("leaderboard", INFINITY_LEADERBOARD)
					.SetEventAttribute ("userName", DataManager.Instance.GetPlayerName ()).SetEventAttribute ("score", distance).Send (null);
		}

		void OnEnable()
		{
			FixedUpdateManager.Instance.Add (this);
		}

		void OnDisable()
		{
		}

		/// <summary>
		/// Asks the store; only a paid answer grants the product. An unpaid answer grants nothing
		/// and tells the player.
		/// </summary>
		public void BuyItem (string Identifier) {
			Purchasing.Store.Buy(Identifier, paid => {
				if (paid) INAppPurchaseData.Grant(Identifier);
				else if (UIPopup.IsExist()) UIPopup.Instance.ShowPopup(new UIPopup.PopupInfo("Failed\nPurchase not completed", "OK"));
			});
		}

		public void EquipBoard (int index)
		{
			userData.selectedBoardIndex = index;
			DataManager.Instance.SaveUserData();
		}

		public BoardData GetEquipedBoard () {
			//Full Level Board
			if (userData.fullLevelBoardIndex != -1 && this.fullLevelBoard != null) {
				return this.fullLevelBoard;
			}
			return boardArray [userData.selectedBoardIndex];
		}

		public void EquipCharacter (int index)
		{
			userData.selectedCharacterIndex = index;
			DataManager.Instance.SaveUserData();
		}

		public CharacterData GetEquipedCharacter () {
			return characterArray [userData.selectedCharacterIndex];
		}

		public void AddImageCollectReward (int chapterIndex, GalleryImage gi) {
			DataManager.Instance.AddImageCollectReward (chapterData, chapterIndex, gi);
		}

		public GalleryImagePiece GetRandomImagePiece () {
			List<GalleryImage> validImages = new List<GalleryImage> ();
			var chap = chapterData.GetChapterByID (userData.selectChapterID);
			foreach (var image in chap.galleryImageList) {
				if (!image.IsComplete ()) {
					validImages.Add (image);
				}
			}
			if (validImages.Count == 0) {
				var randomImgIndex = UnityEngine.Random.Range (0, chap.galleryImageList.Count);
				var randomPieceIndex = UnityEngine.Random.Range (0, 8);
				chap.galleryImageList [randomImgIndex].pieceList [randomPieceIndex].parentImage = chap.galleryImageList [randomImgIndex];
				return chap.galleryImageList [randomImgIndex].pieceList [randomPieceIndex];
			}

			var randImageIndex = UnityEngine.Random.Range (0, validImages.Count);
			var validPieces = validImages [randImageIndex].pieceList;
			List<GalleryImagePiece> rightPieces = new List<GalleryImagePiece> ();
			foreach (var piece in validPieces) {
				if (!piece.isCollected) {
					rightPieces.Add (piece);
				}
			}
			var randPieceIndex = UnityEngine.Random.Range (0, rightPieces.Count);
			rightPieces [randPieceIndex].parentImage = validImages [randImageIndex];
			return rightPieces [randPieceIndex];

		}



		public bool isPossibleToGetArtifact () {
			List<GalleryImage> validImages = new List<GalleryImage> ();
			foreach (var image in chapterData.GetChapterByID (userData.selectChapterID).galleryImageList) {
				if (!image.IsComplete ()) {
					validImages.Add (image);
				}
			}
			if (validImages.Count == 0) {
				return false;
			}
			return true;
		}


		#region 第一张完成的章节

		public int GetFirstCompleteChapter1()
		{
			return PlayerPrefs.GetInt( COMPLETE_CHAPTER1 , 0 );
		}

		#endregion

		#region Coin 变更时必须进行的操作
		public void AddCoin ( long _coin )
		{
			this.AddCoin (_coin.ToString());
		}

		public void AddCoin ( string _coin )
		{
			largeCoin.Add (_coin);
			var lCoin = largeCoin.ToStringN ();
			PlayerPrefs.SetString ("flip_larget_coin", lCoin);
		}

		public void ReduceCoin ( long _coin )
		{
			this.ReduceCoin (_coin.ToString ());
		}

		public void ReduceCoin ( string _coin )
		{
			largeCoin.Decrease (_coin);
			var lCoin = largeCoin.ToStringN ();
			PlayerPrefs.SetString ("flip_larget_coin", lCoin);
		}
		#endregion
		#region Jewel 变更时必须进行的操作
		public void AddJewel ( int _jewel )
		{
			this.totalJewel += _jewel;
			PlayerPrefs.SetInt ("flip_jewel", totalJewel);

		}

		public void ReduceJewel ( int _jewel )
		{
			this.totalJewel -= _jewel;
			totalJewel = Mathf.Max (0, totalJewel);
			PlayerPrefs.SetInt ("flip_jewel", totalJewel);
		}
		#endregion

		public string replaceName(string _name){
			string name=_name;
			switch(_name){
				case "SALZBURG":
					name = "萨尔斯堡";
					break;
				case "SICHUAN":
					name = "四川";
					break;
				case "KYOTO":
					name = "京都";
					break;
				case "CAIRO":
					name = "开罗";
					break;
				case "VENICE":
					name = "威尼斯";
					break;
				case "SANTORINI":
					name="圣托里尼岛";
					break;
				case "SEOUL":
					name="首尔";
					break;
				case "NEOCITY":
					name="科技城\n(无尽模式)";
					break;
				case "Basic":
					name="普通滑板";
					break;
				case "4Dots":
					name="四点";
					break;
				case "Stripe":
					name="条纹";
					break;
				case "Uber":
					name="优步";
					break;
				case "Snow":
					name="雪绒花";
					break;

				case "Vendetta":
					name="V字仇杀者";
					break;
				case "Holy":
					name="流星";
					break;
				case "Solid":
					name="魔方";
					break;
				case "Captain":
					name="美国队长";
					break;
				case "Nine":
					name="幸运9";
					break;
				case "Astar":
					name="启明星";
					break;
				case "Rapid":
					name="激流勇进";
					break;
				case "Super":
					name="超能战队";
					break;
				case "Oriental Sun":
					name="东方红";
					break;
				case "Extreme":
					name="无限朋克";
					break;
				case "Colorful":
					name="梦幻紫";
					break;
				case "Yellow Fish":
					name="金龙鱼";
					break;
				case "Death":
					name="死神";
					break;
				case "Artlong":
					name="神笔马良";
					break;
				case "Cyber Fish":
					name="锦鲤";
					break;
				case "WHITE LAND":
					name = "浪漫土耳其";
					break;
				case "ORIENTAL D":
					name = "祥云";
					break;
				case "SEIKAIHA":
					name = "风花雪夜";
					break;
				case "SCARAB":
					name = "圣甲虫";
					break;
				case "RIALTO":
					name = "诺亚方舟";
					break;
				case "ANEMOI":
					name = "长征";
					break;
				case  "Gazzua":
					name = "冠军";
					break;
			}
			return name;
		}

		public List<ChapterLevel> chapterLevels = new List<ChapterLevel>();

		public void SetCurrChapterLevel( int _index )
		{
			if (_index >= chapterLevels.Count ) {
				Debug.LogError("the _index 索引超出范围");
			}
			userData.selectedLevelIndex = _index;
			DataManager.Instance.SaveUserData();
		}
		public int GetCurrLevel(){
			return chapterLevels[userData.selectedLevelIndex].LevleID;
		}
		public int GetLevelID(){
			return chapterLevels.Find (o=>o.LevleID == userData.selectedLevelIndex).LevleID;
		}
		public bool GetCurrLevelIsUnlock(int id = -1 ){
			id = id == -1 ? GetCurrLevel () : id;
			if (id == 1||id == 0) {
				return true;
			} else {
				return PlayerPrefs.HasKey ("Curr_Level_Is_Unlock_" + id);
			}
		}

		public int GetNoUnlockLevel(){
			int temp = 1;
			for( int i = 1; i< 100 ; i ++ ) {
				if (!GetCurrLevelIsUnlock(i)) {
					break;
				}
				temp = i;
			}
			return temp;
		}

		public void SetCurrLevelVUnlock(int id){
			if (!PlayerPrefs.HasKey ("Curr_Level_Is_Unlock_"+id)) {
				PlayerPrefs.SetString ("Curr_Level_Is_Unlock_"+id, "0");
			}
		}
		public ChapterLevel GetCurrChapterLevel()
		{
			return chapterLevels[userData.selectedLevelIndex];
		}

		public Chapter GetChapterByLevelID(int _index)
		{
			int chapterID = chapterLevels.Find (o => o.LevleID == _index).chapterID;
			return chapterData.chapterList[chapterID];
		}

		public Chapter GetChapterByID( int _index )
		{
			return chapterData.chapterList[_index];
		}

		public BoardData GetBoardByID( int _index )
		{
			if( _index >= boardArray.Length ){
				Debug.LogError("索引超过数组范围");
			}
			return boardArray[_index];
		}

		public ChapterLevel GetChapterLevel( int _index ){
			if (_index != -1) {
				return chapterLevels [_index];
			} else {
				return infinityChapterLevel;
			}
		}

		[HideInInspector]
		public ChapterLevel infinityChapterLevel;

		public void SaveInfinity ()
		{
			PlayerPrefs.SetString("InfinityMode_Chapter_Level", JsonHelper.Serialize(infinityChapterLevel));
		}

		string UpdateTurntableRewardCountDown(){
			if( DataManager.Instance.GetTurntableRewardCountDown() == "-1" ){
				return "幸运转盘";
			}
			//倒计时 10 分钟
			TimeSpan ts = new TimeSpan (0, 10, 0);
			long totalTime = ts.Ticks / 10000;
			long currSpendTime = totalTime - ( MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow) - Convert.ToInt64 (DataManager.Instance.GetTurntableRewardCountDown()) );
			//时间过期或异常时重置
			if (currSpendTime <= 0 || currSpendTime > totalTime ) {
				DataManager.Instance.SetTurntableRewardCountDown("-1");
				currSpendTime = 0;
			}

			return GetSecondString(currSpendTime);
		}

		string GetSecondString(long second){
			TimeSpan timeSpan = TimeSpan.FromMilliseconds(second);
			return string.Format("{0:D2}:{1:D2}:{2:D2}",
				timeSpan.Days* 24 + timeSpan.Hours,
				timeSpan.Minutes,
				timeSpan.Seconds);
		}

		public string LuckyTurntableCountDown = "-1";
	
		public int CheckBoard(){
			for(int i = boardArray.Length - 1; i >= 0 ; i-- ){
				if (boardArray[i].isBuy) {
					return i;
				}
			}
			return 0;
		}

		public void CheckNewBuyCharacter() {
			for (int i = characterArray.Length - 1; i >= 0; i--)
			{
				if (userData.Level >= characterArray[i].Skill.unlock_level && LargerOrEqualsThan(characterArray[i].price.ToString()))
				{
					break;
				}
			}
		}

		public bool CheckCharacterUpgrade() {
			CharacterData characterData = characterArray[userData.selectedCharacterIndex];
			if (characterData.Skill.first_skill_price <= totalJewel || characterData.Skill.second_skill_price <= totalJewel)
			{
				return true;
			}
			return false;
		}

		public bool CheckBoardUpgrade() {
			if (LargerOrEqualsThan(GetEquipedBoard().power.price)
				|| LargerOrEqualsThan(GetEquipedBoard().defense.price))
			{
				return true;
			}
			return false;
		}

		public int DifferenceBoardHp() {
			int lvHp = TableManager.Instance.LevelConfiguration(GetCurrChapterLevel().LevleID).hp;
			int boardHp = GetBoardByID(userData.selectedBoardIndex).power.value;
			return lvHp - boardHp;
		}

		public int DifferenceBoardDef() {
			int lvDef = TableManager.Instance.LevelConfiguration(GetCurrChapterLevel().LevleID).def;
			int boardDef = GetBoardByID(userData.selectedBoardIndex).defense.value;
			return lvDef - boardDef;
		}


		#region Full Level Board

		// Runtime state only: null while no trial runs (a serialized field would never be null).
		[NonSerialized] public BoardData fullLevelBoard;
		public EditorBoardSprteAssets BoardSprteAssets;

		public void SetFullLevelBoard(int _boardID)
		{
			PlayerPrefs.SetString(Gallalia.EventName.FULL_LEVEL_BOARD, JsonHelper.Serialize(boardArray[_boardID]));
			fullLevelBoard = boardArray[_boardID];
			userData.fullLevelBoardIndex = _boardID;

			for (int i = 0; i < 99; i++)
			{
				if (fullLevelBoard.power.level < 100) { fullLevelBoard.AddLevel(0); }
				if (fullLevelBoard.defense.level < 100) { fullLevelBoard.AddLevel(1); }
			}
			fullLevelBoard.power.ClearClickCount();
			fullLevelBoard.defense.ClearClickCount();

			EquipBoard(_boardID);
		}

		public void ClearFullLevelBoard()
		{
			if (fullLevelBoard == null)
				return;
			fullLevelBoard = JsonHelper.Deserialize<BoardData>(PlayerPrefs.GetString(Gallalia.EventName.FULL_LEVEL_BOARD));
			boardArray[fullLevelBoard.index] = fullLevelBoard;
			PlayerPrefs.SetString(Gallalia.EventName.FULL_LEVEL_BOARD, "");
			userData.fullLevelBoardIndex = -1;
			DataManager.Instance.SaveBoardData();
			Gallalia.EventManager.Instance.DispatchEvent(Gallalia.EventName.FULL_LEVEL_BOARD, false);
			fullLevelBoard = null;

			for(int i = boardArray.Length -1; i>= 0; i--){
				if (boardArray [i].isBuy) {
					EquipBoard (i);
					break;
				}
			}
		}

		#endregion

		public void ClearCoin() {
			largeCoin = new LargeNum("0");
		}


		public static void Print(object message)
		{
			Debug.Log (string.Format("<color=#FFFFFF>{0}</color>", "=====" + message.ToString ()));
		}



		public List<int> RandomDailyTasksID()
		{
			if (DataManager.Instance.GetRandomDailyTasksID () == "")
			{
				MissionQuest.Instance.GetDailyTaskClass().ClearAllDate();
				List<CumulativeAchievements> testbs = new List<CumulativeAchievements>();
				for (int i = 0; i < GameDataManager.Instance.CumulativeAchievementsArray.Length; i++)
				{
					if (GameDataManager.Instance.CumulativeAchievementsArray[i].taskType == 2) {
						testbs.Add(GameDataManager.Instance.CumulativeAchievementsArray[i]);
					}
				}
				List<int> testIntIdArray = new List<int>();
				for (int i = 0; i < 3; i++)
				{
					int n = UnityEngine.Random.Range(0, testbs.Count);
					testIntIdArray.Add(testbs[n].id);
					testbs.RemoveAt(n);
				}
				DataManager.Instance.SetRandomDailyTasksID(JsonHelper.Serialize(testIntIdArray));
			};

			return JsonHelper.DeserializeToList<int>(DataManager.Instance.GetRandomDailyTasksID());
		}
	}
}
