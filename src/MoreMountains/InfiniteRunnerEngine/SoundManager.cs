/*
 * A singleton that persists across scenes and drives all game audio. Two dedicated AudioSources
 * loop the background music and ambience, pooled or child AudioSources play sound effects, and the
 * on/off switches and volumes are saved in PlayerPrefs. Awake restores the saved settings and
 * picks the data manager whose selected chapter ID decides which music and ambience clips play.
 * Effect sources are registered in a dictionary while Timing coroutines play and later stop them,
 * and PauseAllSFX and UnPauseAllSFX reach effects only through that dictionary. MusicOn gates
 * music, while SfxOn gates both effects and ambience.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using TMPro;

namespace MoreMountains.InfiniteRunnerEngine
{

/// <summary>
/// Singleton.
/// 沉浸的单例，挂脚本SoundManager
/// </summary>
public class SoundManager : Singleton<SoundManager>{
    /// <summary>
    /// Set in Awake to the GameDataManager if one exists, otherwise to the
    /// SceneTestGameDataManager; only its userData.selectChapterID is read here.
    /// </summary>
    private MiveVex.DataManagerBase dataManager;

    protected override void Awake (){
        // 是否是单例
		base.Awake();
		// Keeping this object across scene loads lets LoadingSceneManager.LoadScene call
		// StopBackground on the same instance while it changes scenes.
		DontDestroyOnLoad(gameObject);
        if (Singleton<MiveVex.GameDataManager>.IsExist())
        {
            dataManager = Singleton<MiveVex.GameDataManager>.Instance;
        }
        else
        {
            dataManager = Singleton<MiveVex.SceneTestGameDataManager>.Instance;
        }

        // The saved settings replace whatever was set in the inspector. A missing key reads as on
        // and full volume (1). runningASDic is created here, so the effect coroutines and the
        // pause methods depend on Awake having run.
        MusicOn = IsMusicOn();
		SfxOn = IsSFXOn();
		MusicVolume = GetMusicVolumn();
		SfxVolume = GetSFXVolumn();
		runningASDic = new Dictionary<int, AudioSource>();
	}

	#region MusicSetting

	public bool MusicOn=true;
	public bool SfxOn=true;


	[Header("Ambience Sounds")]
	public float AmbienceVolumn = 1f;

	[Range(0,1)] public float MusicVolume = 1f;	
	[Range(0,1)] public float SfxVolume = 1f;

	#endregion

	/// <summary>
	/// PlayerPrefs keys for the four settings; renaming one makes the stored value unreachable, and
	/// that setting falls back to its default of 1.
	/// </summary>
	const string MUSIC_ISON = "musicISON";
	const string SFX_ISON = "sfxISON";
	const string MUSIC_VOLUMN = "musicVolumn";
	const string SFX_VOLUMN = "sfxVolumn";
	/// <summary>
	/// Only a stored 1 counts as on; a missing key also counts as on because the default passed is
	/// 1.
	/// </summary>
	bool IsMusicOn(){
		if(PlayerPrefs.GetInt(MUSIC_ISON,1) == 1){
			return true;
		}
		return false;
	}
	/// <summary>
	/// isMain takes precedence over isTutorial; with neither set, the selected chapter's music and
	/// its ambience start. Turning music off stops only the music source, and ambience keeps
	/// playing because it follows the SFX switch.
	/// </summary>
	public void SetMusicOn(bool isOn,bool isMain = false ,bool isTutorial = false){
		MusicOn = isOn;
		if (isOn) {
			PlayerPrefs.SetInt(MUSIC_ISON,1);
			
			if (isMain) {
				PlayMainBackground ();
			} else if (isTutorial) {
				PlayBackgroundMusicTutorial ();
			} else {
                PlayBackgroundMusicBySelectedChapter ();
			}
		} else {
			PlayerPrefs.SetInt(MUSIC_ISON,0);
			StopBackground ();
		}
	}

	bool IsSFXOn(){
		if(PlayerPrefs.GetInt(SFX_ISON,1) == 1){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ambience follows the SFX switch, not the music one; the main menu (isMain) has none. Running
	/// effects are paused rather than stopped so they can resume.
	/// </summary>
	public void SetSFXOn(bool isOn, bool isMain = false){
		SfxOn = isOn;
		if (isOn) {
			PlayerPrefs.SetInt(SFX_ISON,1);
			// UnPause reaches only sources still registered in runningASDic.
			UnPauseAllSFX ();
			if (!isMain)
				PlayAmbienceSoundBySelectedChapter ();

		} else {
			PlayerPrefs.SetInt(SFX_ISON,0);
			// One-shot coroutines keep polling the clock while paused, so a paused one-shot is
			// still stopped and released once its clip length has elapsed.
			PauseAllSFX ();
			StopAmbienceBackground ();
		}
	}

	float GetMusicVolumn (){
		return PlayerPrefs.GetFloat(MUSIC_VOLUMN,1);
	}
	/// <summary>
	/// Only the field and the saved value change. A track already playing keeps its old volume
	/// until the next PlayBackgroundMusic call, and nothing here clamps the value to the
	/// inspector's 0–1 range.
	/// </summary>
	public void SetMusicVolumn(float volumn){
		PlayerPrefs.SetFloat(MUSIC_VOLUMN,volumn);
		MusicVolume = volumn;
	}

	float GetSFXVolumn(){
		return PlayerPrefs.GetFloat(SFX_VOLUMN,1);
	}
	/// <summary>
	/// Applies only to effects started afterwards, because each effect coroutine reads SfxVolume
	/// when it starts.
	/// </summary>
	public void SetSFXVolumn(float volumn){
		PlayerPrefs.SetFloat(SFX_VOLUMN,volumn);
		SfxVolume = volumn;
	}
	#region BG Music

	[Header("Background Musics")] 
	public AudioClip MainMusic;
	/// <summary>
	/// Chapter1 through Chapter8_Infinite correspond to selectChapterID values 0 through 7 in
	/// PlayBackgroundMusicBySelectedChapter.
	/// </summary>
	public AudioClip Chapter1;
	public AudioClip Chapter2;
	public AudioClip Chapter3;
	public AudioClip Chapter4;
	public AudioClip Chapter5;
	public AudioClip Chapter6;
	public AudioClip Chapter7;
	public AudioClip Chapter8_Infinite;
	/// <summary>
	/// Every looping track goes through these two sources, so starting a new track replaces the
	/// previous clip, and only one music track and one ambience track play at a time.
	/// </summary>
	public AudioSource _backgroundMusic;
	public AudioSource _backgroundAmbienceSound;

	/// <summary>
	/// Only six ambience clips exist; chapter IDs 6, 7 and any other value fall through to
	/// Chapter6Am.
	/// </summary>
	public AudioClip Chapter1Am;
	public AudioClip Chapter2Am;
	public AudioClip Chapter3Am;
	public AudioClip Chapter4Am;
	public AudioClip Chapter5Am;
	public AudioClip Chapter6Am;


	#region Audio 3.0

	[Header("Simple Object Pooler")]
	public SimpleObjectPooler audioSourcePooler;

	public AudioClip SameBlock;
	public AudioClip[] Combo;
	public AudioClip FailBlock;
	public AudioClip Magnet;
	public AudioClip Gliding;
	public AudioClip Artifact;
	public AudioClip AdBox;
	public AudioClip Bronze;
	public AudioClip Silver;
	public AudioClip Gold;
	public AudioClip Heart;
	public AudioClip ColorSwitch;
	public AudioClip FeverFull;
	public AudioClip FeverUse;
	public AudioClip AccelPedal;	
	public AudioClip JumpPedal;	
	public AudioClip ArtisticJumpPedal;	
	public AudioClip RocketLaunch;
	public AudioClip LineRun;

	[Header("SFX Boarding")]
	public AudioClip[] BoardDraft;
	public AudioClip OnBoarding;
	public AudioClip[] HalfpipeJump;
	public AudioClip MinigameSuccess;
	public AudioClip MinigameFail;
	public AudioClip Die;
	
	[Header("SFX UI")]
	public AudioClip CountDown;
	public AudioClip OpenAdBox;
	public AudioClip UIClick;
	public AudioClip ChapterScroll;
	public AudioClip ChapterUnlock;
	public AudioClip BuyItem;
	public AudioClip MissionComplete;
	public AudioClip GalleryOpen;
	public AudioClip GalleryPiece;
	/// <summary>
	/// Effect sources that are currently playing or paused, keyed by the source's hash code, so
	/// reusing a source registers it only once.
	/// </summary>
	private Dictionary<int, AudioSource> runningASDic;

	
	[Header("SFX Flip")]
	public AudioClip[] OnFlipSounds;
	
	[Header("SFX Landing")]
	public AudioClip OnLandingSoundOpps;
	public AudioClip OnLandingSoundGood;
	public AudioClip OnLandingSoundGreat;
	public AudioClip OnLandingSoundPerfect;
	
	[Header("SFX Rewards")]
	public AudioClip CoinRewards;
	public AudioClip JewelRewards;
	[Header("SFX Level up")]
	public AudioClip LevelUP;
    [Header("抽奖解锁 - 升级 - 转盘 - 老虎机")]
    public AudioClip UnlockAudioSource;
	public AudioClip UpgradeAudioSource;
    public AudioClip LuckDrawAudioSource;
    public AudioClip SkateboardAudioSource;

	#endregion

	#region Audio 4.0

	[Header("Audio 4.0")] public AudioClip LevelTaskComplete;
	public AudioClip LevelFailure;
	public AudioClip SuccessfulClearance;
	public AudioClip Lottery;
	public AudioClip LotteryResult;
	public AudioClip NewTask;
	public AudioClip PlayerAndLevelUp;
	public AudioClip RollerDraw;
	public AudioClip Coin_1;
	public AudioClip Coin_2;
	public AudioClip Coin_3;
	public AudioClip Jewelry_1;
	public AudioClip Jewelry_2;

	#endregion
	
	#region Music Switch

	/// <summary>
	/// The tutorial always uses chapter 1 music and ambience, whatever chapter is selected.
	/// </summary>
	public void PlayBackgroundMusicTutorial (){		
		PlayBackgroundMusic (Chapter1);

		PlayBackgroundAmbience(Chapter1Am);
	}
	
	public void StopBackgroundMusicTutorial (){	
		StopBackground ();
		StopAmbienceBackground();
	}

	public void PlayBackgroundMusicBySelectedChapter(){

        // IDs outside 0–7 fall back to Chapter1. For example, ID 7 plays Chapter8_Infinite here,
        // and the ambience call below plays Chapter6Am through its default case.
        switch (dataManager.userData.selectChapterID)
        {
            case 0:
                PlayBackgroundMusic(Chapter1);
                break;
            case 1:
                PlayBackgroundMusic(Chapter2);
                break;
            case 2:
                PlayBackgroundMusic(Chapter3);
                break;
            case 3:
                PlayBackgroundMusic(Chapter4);
                break;
            case 4:
                PlayBackgroundMusic(Chapter5);
                break;
            case 5:
                PlayBackgroundMusic(Chapter6);
                break;
            case 6:
                PlayBackgroundMusic(Chapter7);
                break;
            case 7:
                PlayBackgroundMusic(Chapter8_Infinite);
                break;
            default:
                PlayBackgroundMusic(Chapter1);
                break;
        }

        // PlayBackgroundAmbience returns early when SfxOn is false, so music can start here
        // without ambience.
        PlayAmbienceSoundBySelectedChapter();
    
	}

    public void PlayAmbienceSoundBySelectedChapter()
    {
        switch (dataManager.userData.selectChapterID)
        {
            case 0:
                PlayBackgroundAmbience(Chapter1Am);
                break;
            case 1:
                PlayBackgroundAmbience(Chapter2Am);
                break;
            case 2:
                PlayBackgroundAmbience(Chapter3Am);
                break;
            case 3:
                PlayBackgroundAmbience(Chapter4Am);
                break;
            case 4:
                PlayBackgroundAmbience(Chapter5Am);
                break;
            case 5:
                PlayBackgroundAmbience(Chapter6Am);
                break;
            default:
                PlayBackgroundAmbience(Chapter6Am);
                break;
        }
    }
	
	/// <summary>
	/// Ambience is stopped so the main menu plays only MainMusic.
	/// </summary>
	public void PlayMainBackground(){
		StopBackground ();
		StopAmbienceBackground();
		PlayBackgroundMusic (MainMusic);
	}

	public void PlayTest(){
	}

	/// <summary>
	/// Returns without touching the source when music is off or the clip is null, so the previous
	/// clip stays assigned.
	/// </summary>
	public virtual void PlayBackgroundMusic(AudioClip Music){
		if (!MusicOn) {
			return;
		}

		if(Music == null){
			ConsoleProDebug.LogToFilter("Sound Error: Music is not exist", "Sound");
			return;
		}

		//播放背景音乐，并且循环。
		if (_backgroundMusic != null) {
			_backgroundMusic.Stop ();
		}

		_backgroundMusic.clip = Music;
        _backgroundMusic.volume = MusicVolume;
        // Looping keeps the track going until StopBackground or another PlayBackgroundMusic call.
        _backgroundMusic.loop = true;
		_backgroundMusic.Play ();
	}

	public virtual void PlayBackgroundAmbience(AudioClip Music)
	{
		if (!SfxOn)
		{
			return;
		}

		if (Music == null)
		{
			ConsoleProDebug.LogToFilter("Sound Error: Ambience is not exist", "Sound");
			return;
		}

		//播放背景环境音，并且循环。
		if (_backgroundAmbienceSound != null)
		{
			_backgroundAmbienceSound.Stop();
		}

		_backgroundAmbienceSound.clip = Music;
		// Ambience uses AmbienceVolumn, not SfxVolume, so the SFX volume setting does not change
		// it.
		_backgroundAmbienceSound.volume = AmbienceVolumn;
		_backgroundAmbienceSound.loop = true;
		_backgroundAmbienceSound.Play();
	}
	
	public virtual void StopBackground(){
		_backgroundMusic.Stop ();
	}	
	
	public void StopAmbienceBackground(){
		_backgroundAmbienceSound.Stop ();
	}

	public virtual AudioSource GetBackgroundMusic()
	{
		return _backgroundMusic;
	}

	/// <summary>
	/// Returns null when SFX is off or the clip is missing, so callers must check the result. The
	/// position is chosen in order: the given Location, then the current playing character's
	/// position, then the world origin.
	/// </summary>
	public virtual AudioSource PlaySoundOneTime(AudioClip Sfx, Vector3? Location = null)
	{
		if (!SfxOn)
		{
			return null;
		}
		
		if (Sfx == null)
		{
			ConsoleProDebug.LogToFilter("Sound Error: Sfx is not exist", "Sound");
			return null;
		}
		
		GameObject temporaryAudioHost = audioSourcePooler.GetPooledGameObject();
		if (Location.HasValue)
		{
			temporaryAudioHost.transform.position = Location.Value;
		}
		else if (Singleton<LevelManager>.IsExist()
		         && Singleton<LevelManager>.Instance.CurrentPlayingCharacter != null)
		{
			temporaryAudioHost.transform.position = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.transform.position;
		}
		else
		{
			temporaryAudioHost.transform.position = Vector3.zero;
		}
		
		// Adds an AudioSource when the pooled host has none, so pooled objects need not carry one.
		AudioSource audioSource = temporaryAudioHost.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = temporaryAudioHost.AddComponent<AudioSource>();
		}
		
		audioSource.clip = Sfx;
		temporaryAudioHost.SetActive(true);
		// Started without a tag, so this coroutine cannot be cancelled through
		// Timing.KillCoroutines(tag).
		Timing.RunCoroutine(CoPlayAudioOneTime(audioSource, temporaryAudioHost));
		
		return audioSource;
	}

	/// <summary>
	/// Registers the source, plays it, and polls Time.timeSinceLevelLoad (scaled time) each frame
	/// until the clip's length has passed; it then stops, unregisters and deactivates the host.
	/// Example: a 1.5 s clip started at 10.0 gives endTime 11.5, and the loop ends on the first
	/// frame read after 11.5.
	/// </summary>
	private IEnumerator<float> CoPlayAudioOneTime(AudioSource audioSource, GameObject temporaryAudioHost)
	{
		if (!runningASDic.ContainsKey(audioSource.GetHashCode()))
		{
			runningASDic.Add(audioSource.GetHashCode(), audioSource);
		}

		float startTime = Time.timeSinceLevelLoad;
		float currentTime = Time.timeSinceLevelLoad;
		float endTime = startTime + audioSource.clip.length;

		audioSource.Play();
		audioSource.volume = SfxVolume;
		
		while (currentTime <= endTime)
		{
			currentTime = Time.timeSinceLevelLoad;
			yield return Timing.WaitForOneFrame;
		}

		if (audioSource != null)
		{
			audioSource.Stop();
			runningASDic.Remove(audioSource.GetHashCode());
			audioSource.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Registers the source, plays it at SfxVolume, waits SFXfadeInTime seconds, then sets
	/// SfxVolume again if the source still exists. The entry stays in runningASDic until
	/// CoFadeOutStop removes it.
	/// </summary>
	private IEnumerator<float> CoFadeInPlay(AudioSource audioSource)
	{
		if (!runningASDic.ContainsKey(audioSource.GetHashCode()))
		{
			runningASDic.Add(audioSource.GetHashCode(), audioSource);
		}

		float startTime = Time.timeSinceLevelLoad;
		float currentTime = Time.timeSinceLevelLoad;

		audioSource.Play();
		audioSource.volume = SfxVolume;
		
		while (currentTime - startTime <= SFXfadeInTime)
		{
			// Unity's null comparison is also true for a destroyed source, so the loop exits if
			// the emitter was destroyed meanwhile.
			if (audioSource == null)
			{
				break;
			}
			
			currentTime = Time.timeSinceLevelLoad;
			yield return Timing.WaitForOneFrame;
		}

		if (audioSource != null)
		{
			audioSource.volume = SfxVolume;
		}
	}
	
	/// <summary>
	/// Leaves the volume unchanged for SFXfadeOutTime seconds, then stops and unregisters the
	/// source. With the default 0.1, the sound ends about 0.1 s after StopSound.
	/// </summary>
	private IEnumerator<float> CoFadeOutStop(AudioSource audioSource)
	{
		float currentTime = Time.timeSinceLevelLoad;
		float endTime = currentTime + SFXfadeOutTime;
		
		while (currentTime <= endTime)
		{
			if (audioSource == null)
			{
				break;
			}
			
			currentTime = Time.timeSinceLevelLoad;
			yield return Timing.WaitForOneFrame;
		}

		if (audioSource != null)
		{
			audioSource.Stop();
			runningASDic.Remove(audioSource.GetHashCode());
		}
	}

	/// <summary>
	/// Killing the tag first cancels any coroutine under that tag, including a pending
	/// CoFadeOutStop, so the source is not stopped right after being replayed.
	/// </summary>
	public void RePlayWithFadeIn(AudioSource audioSource, string tag = null)
	{
		if (tag != null)
		{
			Timing.KillCoroutines(tag);
		}

		Timing.RunCoroutine(CoFadeInPlay(audioSource), tag);
	}

	public virtual AudioSource PlaySoundInParent(AudioClip Sfx, Transform parent, 
		bool isLoop = false, string name = null, string tag = null)
	{
		if (!SfxOn)
		{
			return null;
		}

		if (Sfx == null)
		{
			ConsoleProDebug.LogToFilter("Sound Error: Sfx is not exist", "Sound");
			return null;
		}
		
		// The child is found by this name, so repeated calls with the same name or clip on one
		// parent reuse a single source instead of adding new ones.
		string audioName = name != null ? "TempAudio " + name : "TempAudio " + Sfx.name;
		Transform audioEmitter = parent.Find(audioName);
		AudioSource audioSource = null;
		if (audioEmitter == null)
		{
			audioEmitter = new GameObject(audioName).transform;
			audioEmitter.SetParent(parent);
			audioEmitter.localPosition = Vector3.zero;
			audioSource = audioEmitter.gameObject.AddComponent<AudioSource>();
		}
		else
		{
			audioSource = audioEmitter.GetComponent<AudioSource>();
		}
		
		audioSource.clip = Sfx;
		audioSource.loop = isLoop;

		// As in RePlayWithFadeIn, a fade-out started by StopSound under the same tag is cancelled.
		// Example: StopSound(src, "board") followed within 0.1 s by a play call tagged "board"
		// leaves the sound playing.
		if (tag != null)
		{
			Timing.KillCoroutines(tag);
		}
		Timing.RunCoroutine(CoFadeInPlay(audioSource), tag);
		
		return audioSource;
	}

	/// <summary>
	/// A null source is ignored. Otherwise the stop happens after SFXfadeOutTime through the
	/// coroutine, not at once.
	/// </summary>
	public virtual void StopSound(AudioSource Sfx, string tag = null)
	{
		if (Sfx != null)
		{
			if (tag != null)
			{
				Timing.KillCoroutines(tag);
			}
			
			Timing.RunCoroutine(CoFadeOutStop(Sfx), tag);
		}
	}

	/// <summary>
	/// Pauses only the sources registered in runningASDic, which are one-shot and parented effects;
	/// the music and ambience sources are not touched. Destroyed sources still in the dictionary
	/// are skipped.
	/// </summary>
	public void PauseAllSFX()
	{
		var iter = runningASDic.GetEnumerator();
		while (iter.MoveNext())
		{
			if (iter.Current.Value != null)
			{
				iter.Current.Value.Pause();
			}
		}
	}

	public void UnPauseAllSFX()
	{
		var iter = runningASDic.GetEnumerator();
		while (iter.MoveNext())
		{
			if (iter.Current.Value != null)
			{
				iter.Current.Value.UnPause();
			}
		}
	}
	#region BtnSetting

	/// <summary>
	/// An on state shows the button at alpha 1 and an off state at 0.2, keeping its color; the
	/// label is the localized text for the key followed by ON or OFF. The overloads below apply the
	/// same logic to TextMeshPro and legacy Text labels, and the SFX versions use a different key.
	/// </summary>
	public void SetMusicBtn(Image BtnImage , TextMeshProUGUI musicText, bool flag )
	{
		if (flag) {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1f);
			musicText.text = string.Format ("{0} ON", LanguageManager.GetCurrentLanguageByCountryCode ("t025"));
		} else {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);
			musicText.text = string.Format ("{0} OFF", LanguageManager.GetCurrentLanguageByCountryCode ("t025"));
		}
	}

	public void SetSFXBtn(Image BtnImage , TextMeshProUGUI musicText, bool flag )
	{
		if (flag) {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1f);
			musicText.text = string.Format ("{0} ON", LanguageManager.GetCurrentLanguageByCountryCode ("t026"));
		} else {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);
			musicText.text = string.Format ("{0} OFF", LanguageManager.GetCurrentLanguageByCountryCode ("t026"));
		}
	}

	public void SetMusicBtn(Image BtnImage , Text musicText, bool flag )
	{
		if (flag) {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1f);
			musicText.text = string.Format ("{0} ON", LanguageManager.GetCurrentLanguageByCountryCode ("t025"));
		} else {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);
			musicText.text = string.Format ("{0} OFF", LanguageManager.GetCurrentLanguageByCountryCode ("t025"));
		}
	}

	public void SetSFXBtn(Image BtnImage , Text musicText, bool flag )
	{
		if (flag) {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1f);
			musicText.text = string.Format ("{0} ON", LanguageManager.GetCurrentLanguageByCountryCode ("t026"));
		} else {
			BtnImage.color = new Color (BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);
			musicText.text = string.Format ("{0} OFF", LanguageManager.GetCurrentLanguageByCountryCode ("t026"));
		}
	}
	#endregion


	#region SFX INGAME
	[Header("SFX INGAME")]
	public float SFXfadeInTime = .1f;
	public float SFXfadeOutTime = .1f;
	#endregion
	 #endregion
	#endregion
}

}
