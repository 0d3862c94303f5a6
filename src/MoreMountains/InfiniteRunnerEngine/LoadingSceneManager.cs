using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using UnityEngine.UI;
using TMPro;
using MiveVex;
using System;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// A dedicated LoadingScreen meant to be used when transitioning between levels.
	/// To go to one, you just need to call on your project's LevelManager class a 
	/// GoToLevel method, and make sure to define in the LoadingSceneManager the 
	/// LoadingScreen scene name.
	/// This class can display the loading progression through a progress bar fill amount if you give it one. 
	/// If you don't, it still will work, but without the progress feedback.
	/// </summary>

	public class LoadingSceneManager : MonoBehaviour
	{	
		/// the name of the loading scene
		[Header("Binding")]
		public static string LoadingScreenSceneName = "LoadingScreen";
		[Header("Normal Loading Panel")]
		public CanvasGroup NormalLoadingPanel;
		public CanvasGroup LoadingProgressBar;
		public Transform stageTitle;

		[Header("Chapter Loading Panel")]
		/// 章节loading
		public CanvasGroup ChapterLoadingPanel;
		/// 章节loading物体组
		public GameObject[] ChapterObjects;
		/// 章节名称
		public TextMeshProUGUI ChapterTitle;
		/// 章节难度星级
		public TextMeshProUGUI ChapterStar;

		[Header("Time")]
		/// the duration (in seconds) of the fade on the loading screen when it starts
		public float StartFadeDuration=0.2f;
		/// the speed at which the progress bar goes
		public float ProgressBarSpeed=2f;
		/// the duration of the exit fade, even if the actual scene has completed loading it
		public float ExitFadeDuration=1f;
		/// a delay (in seconds) to wait once the progress bar is full, to fake load time for short scenes
		public float LoadCompleteDelay = 0.5f;
		
		[Header("Chapter Loading Time")]
		/// 章节加载需要的时间,会与关卡进度条相差异,最后章节loading会强制对齐
		public float ChapterLoadingDelay = 2f;
		
		
		protected float _fadeDuration=0.5f;
		protected AsyncOperation _asyncOperation;
		protected float _fillTarget;
		protected static string _sceneToLoad = "";

		/// <summary>
		/// Sets static state before switching scenes, because statics survive the load and the
		/// loading scene's Start reads them. Setting them after SceneManager.LoadScene would leave
		/// Start with the previous values.
		/// </summary>
		public static void LoadScene(string sceneToLoad , System.Action callBack = null,Chapter loadingChapterData = null){
			// 加载关卡
			Debug.Log("加载关卡，关卡名称为:" + sceneToLoad);
			GameDataManager.Instance.RemoveingameTotalCoin();
			_sceneToLoad = sceneToLoad;
			
			_loadCompleteCallback = callBack;

			_loadingChapterData = loadingChapterData;
			//设置加载场景优先级为最高
			Application.backgroundLoadingPriority = ThreadPriority.High;//四个级别，Low、BelowNormal、Normal、High
			
			//停止场景音乐播放
			Singleton<SoundManager>.Instance.StopBackground();
			
			AdManager.Instance.StartLevel(GameDataManager.Instance.GetCurrLevel().ToString());
			AdManager.Instance.UserCustomEvent("level_play_times");

			if (LoadingScreenSceneName != null) {
				SceneManager.LoadScene(LoadingScreenSceneName);
			}
		}
		
		protected virtual void Start()
		{
			// If this scene is opened with no target set, nothing loads and the screen stays as it
			// is.
			if (_sceneToLoad != "")
			{
				StartCoroutine(LoadAsynchronously());				
			}
			
			
			// 任务判定
			if (_loadingChapterData == null) {
				// Normal Loading,隐藏章节信息
				NormalLoadingPanel.gameObject.SetActive(true);
				ChapterLoadingPanel.alpha = 0;
				stageTitle.gameObject.SetActive(false);
				foreach (GameObject tempobj in ChapterObjects) {
					tempobj.SetActive(false);
				}
			} else {
				// chapter loading,加载关卡需要的的章节物体,激活对应章节,1-1,使用普通的loading也行,加一个新的loading物体用于控制,
				NormalLoadingPanel.gameObject.SetActive(false);
				ChapterLoadingPanel.alpha = 1;
				Debug.Log("关卡任务已隐藏");
				// 章节信息定义
				ChapterTitle.text = GameDataManager.Instance.replaceName(_loadingChapterData.chapterName);
				string star = "";
				// One star sprite per difficulty point. Difficulty 3 gives three sprites, and 0 or
				// less leaves the text empty.
				for (int i = 0; i < _loadingChapterData.difficulty; i++) {
					star += "<sprite=7>";
				}
				ChapterStar.text = star;
				int index = 0;
				// MySortingOrder picks which ChapterObjects index is shown. A value outside the
				// array hides them all.
				foreach (GameObject tempobj in ChapterObjects) {
					if (_loadingChapterData.MySortingOrder == index) {
						tempobj.SetActive(true);
					} else {
						tempobj.SetActive(false);
					}
					index++;
				} 
			}

		
			
		}
		
		/// <summary>
		/// On update we move our progress bar
		/// </summary>
		protected virtual void Update()
		{
			// Approach moves the fill by at most deltaTime * ProgressBarSpeed per frame. At speed
			// 2, going from 0 to 1 takes at least 0.5 s.
			LoadingProgressBar.GetComponent<Image>().fillAmount=MMMaths.Approach(LoadingProgressBar.GetComponent<Image>().fillAmount,_fillTarget,Time.deltaTime*ProgressBarSpeed);
		}

		protected static System.Action _loadCompleteCallback;
		protected static Chapter _loadingChapterData;
				

		/// <summary>
		/// A coroutine that starts the actual scene loading, whilst triggering the loading screen fade,
		/// and triggering the loading screen fade once done.
		/// </summary>
		/// <returns>The asynchronously.</returns>
		protected virtual IEnumerator LoadAsynchronously()
		{
			// C# does not allow yield inside a try that has a catch, so only the setup sits in the
			// try.
			try
			{
				LoadingSetup();
				_asyncOperation = SceneManager.LoadSceneAsync(_sceneToLoad,LoadSceneMode.Single);
				// Activation is held back until the exit fade has run. While held, progress stops
				// at 0.9, which is why the loop below waits for 0.9 and not 1.
				_asyncOperation.allowSceneActivation=false;
			}
			catch (System.Exception exc)
			{
				Debug.Log(exc);
			}
			
			if (_loadingChapterData == null) {
				while (_asyncOperation.progress < 0.9f)
				{
					Debug.LogFormat("progress => {0}",_asyncOperation.progress);
					_fillTarget = _asyncOperation.progress;
					yield return null;
					Debug.LogFormat("progress => {0}",_asyncOperation.progress);
				}
				
				// Once loading has reached 0.9, the bar is sent to full so it visibly completes.
				_fillTarget=1;
				
				
				// An exact comparison ends here because Approach lands exactly on the target.
				while (LoadingProgressBar.GetComponent<Image>().fillAmount!=_fillTarget)
				{
					yield return null;
				}
				yield return new WaitForSeconds(LoadCompleteDelay);	
			} else {
				// The chapter card waits a fixed time instead of following progress. The scene
				// still activates only when the async load is ready.
				yield return new WaitForSeconds(ChapterLoadingDelay);			
			}

			
			// The callback runs before the exit fade, at most once per LoadScene.
			LoadingComplete();
			if (Singleton<GUIManager>.IsExist())
			{
				Singleton<GUIManager>.Instance.FaderOn(true,ExitFadeDuration);
			}
			yield return new WaitForSeconds(ExitFadeDuration);
			
			
			// Single mode unloads the loading scene as the new one activates.
			_asyncOperation.allowSceneActivation=true;
		}

		/// <summary>
		/// Triggers the fade on the loading screen and makes sure the progress bar is empty.
		/// </summary>
		protected virtual void LoadingSetup()
		{
			if (Singleton<GUIManager>.IsExist())
			{
				Singleton<GUIManager>.Instance.Fader.gameObject.SetActive(true);
				Singleton<GUIManager>.Instance.Fader.GetComponent<Image>().color=new Color(0.0f,0.0f,0.0f,1);
				Singleton<GUIManager>.Instance.FaderOn(false,ExitFadeDuration);	
			}
			LoadingProgressBar.GetComponent<Image>().fillAmount=0;		
		}

		protected virtual void LoadingComplete(){
			// 加载完毕回调
			if (_loadCompleteCallback != null) {
				_loadCompleteCallback ();
				// Cleared so a later load without a callback cannot run this one again.
				_loadCompleteCallback = null;
			}
		}
	}
}
