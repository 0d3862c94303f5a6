/*
 * Runs the settings panel: it toggles music and sound effects through SoundManager, opens a store
 * page chosen by platform, switches the vibration option and copies the user ID. It also loads the
 * tutorial, logs out, and selects and changes the language. Awake caches each sound button's child
 * image and label, which the click handlers and SetMusicBtnBySMOption need. OnEnable runs after
 * Awake, subscribes to LanguageChanged and redraws the sound buttons. Start registers every
 * listener once, sets the starting toggles and fills the user ID and version labels.
 */
using GameSparks.Core;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace MiveVex.UI
{
	public class MainSetting : Singleton<MainSetting>
	{
		public Button musicButton;
		public Button sfxButton;
		public Button RateUsBtn;
		public Button ShakeBtn;
		public TMPro.TextMeshProUGUI ShakBtnText;
		public Image BtnImage;
		public Button OpenFacebookBtn;
		public Button TutorialBtn;
		public TMPro.TextMeshProUGUI userIDText;
		public TMPro.TextMeshProUGUI versionText;
		public Button logoutBtn;
		public Button FacebookLoginBtn;


		public Toggle[] Toggles;

		[Header("Copy Btn")]
		public Button CopyBtn;

		/// <summary>
		/// Filled in Awake. A text field stays null when its button's label is a legacy
		/// UnityEngine.UI.Text, and callers then look that Text up on each use.
		/// </summary>
		private Image MusicBtnImage;
		private TMPro.TextMeshProUGUI musicText;
		private Image SFXBtnImage;
		private TMPro.TextMeshProUGUI sfxText;

		protected override void Awake()
		{
			base.Awake();
			// Needs a direct child named exactly "Image" under each button; without it Find
			// returns null and GetComponent throws.
			MusicBtnImage = musicButton.transform.Find("Image").GetComponent<Image>();
			musicText = musicButton.GetComponentInChildren<TMPro.TextMeshProUGUI>();
			SFXBtnImage = sfxButton.transform.Find("Image").GetComponent<Image>();
			sfxText = sfxButton.GetComponentInChildren<TMPro.TextMeshProUGUI>();
		}

		private void Start()
		{
			musicButton.onClick.AddListener(() =>
			{
				// The state is flipped before the button is redrawn, so the redraw reads the new
				// MusicOn value.
				SoundManager.Instance.SetMusicOn(!SoundManager.Instance.MusicOn, true, false);
				if (musicText != null)
				{
					SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
				}
				else
				{
					SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicButton.GetComponentInChildren<UnityEngine.UI.Text>(), SoundManager.Instance.MusicOn);
				}
			});

			sfxButton.onClick.AddListener(() =>
			{
				SoundManager.Instance.SetSFXOn(!SoundManager.Instance.SfxOn, true);
				if (sfxText != null)
				{
					SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
				}
				else
				{
					SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxButton.GetComponentInChildren<UnityEngine.UI.Text>(), SoundManager.Instance.SfxOn);
				}
			});

			RateUsBtn.onClick.AddListener(() =>
			{
                // Only iOS, macOS and Android players open a store page; on any other platform,
                // such as the editor, the button does nothing.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
					Application.OpenURL("itms://itunes.apple.com/app/id{0}".Replace("{0}", "YOUR_APP_STORE_ID"));
				}
				else if (Application.platform == RuntimePlatform.Android)
				{
                    Application.OpenURL("http://play.google.com/store/apps/details?id={0}".Replace("{0}", "com.example.snowboard"));
				}
			});

			// Alpha 1 with the ON label marks vibration enabled, and alpha 0.2 with the OFF label
			// marks it disabled; shake() keeps the same pairing.
			if (GameDataManager.Instance.IsOpenShake(0))
			{
				ShakBtnText.text = "震动 ON";
				BtnImage.color = new Color(BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1);
			}
			else
			{
				ShakBtnText.text = "震动 OFF";
				BtnImage.color = new Color(BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);
			}
			ShakeBtn.onClick.AddListener(() => 
			{ 
				shake(); 
			});

			OpenFacebookBtn.onClick.AddListener(() =>
			{
				Application.OpenURL("https://www.facebook.com/examplegame/");
			});

			TutorialBtn.onClick.AddListener(() => 
			{ 
				GameDataManager.Instance.LoadTutorialScene(); 
			});

			logoutBtn.onClick.AddListener(() => 
			{ 
				GameDataManager.Instance.LogOut(); 
			});

			CopyBtn.onClick.AddListener(() => 
			{
				UniPasteBoard.SetClipBoardString(GameDataManager.Instance.userData.userID);
			});

			// This login button is hidden each time the panel starts.
			FacebookLoginBtn.gameObject.SetActive(false);

			// The first toggle is set before any listener is attached, so setting isOn here does
			// not call OnLanguageChanged. Unknown codes fall back to the first toggle. Toggles
			// needs at least five entries, ordered to match the indices in OnLanguageChanged.
			switch (LanguageManager.GetCountryCode())
			{
				case "EN":					
					Toggles[0].isOn = true;
					break;
				case "KR":					
					Toggles[1].isOn = true;
					break;
				case "CN":					
					Toggles[2].isOn = true;
					break;
				case "TW":					
					Toggles[3].isOn = true;
					break;
				case "JP":					
					Toggles[4].isOn = true;
					break;
				default:					
					Toggles[0].isOn = true;
					break;
			}

			// Each toggle passes its own index. A toggle turning off reports false and is ignored.
			Toggles[0].onValueChanged.AddListener((bool isOn) =>
			{
				OnLanguageChanged(0, isOn);
			});
			Toggles[1].onValueChanged.AddListener((bool isOn) =>
			{
				OnLanguageChanged(1, isOn);
			});
			Toggles[2].onValueChanged.AddListener((bool isOn) =>
			{
				OnLanguageChanged(2, isOn);
			});
			Toggles[3].onValueChanged.AddListener((bool isOn) =>
			{
				OnLanguageChanged(3, isOn);
			});
			Toggles[4].onValueChanged.AddListener((bool isOn) =>
			{
				OnLanguageChanged(4, isOn);
			});

			SetUserData();
			SetVersionText();
		}

		/// <summary>
		/// Maps the index to the same codes Start reads, and any index outside 0–4 falls back to
		/// EN. After the language is set it reloads user data, passing a null argument and false.
		/// </summary>
		public void OnLanguageChanged(int index, bool isOn)
		{
			if (isOn == true)
			{
				switch (index)
				{
					case 0:
						LanguageManager.SetLanguage("EN");
						break;
					case 1:
						LanguageManager.SetLanguage("KR");
						break;
					case 2:
						LanguageManager.SetLanguage("CN");
						break;
					case 3:
						LanguageManager.SetLanguage("TW");
						break;
					case 4:
						LanguageManager.SetLanguage("JP");
						break;
					default:
						LanguageManager.SetLanguage("EN");
						break;
				}
				GameDataManager.Instance.GetUserDataFromGS(null, false);
			}
		}


		/// <summary>
		/// Reads the current state with IsOpenShake(0), then calls it with 2 when switching off and
		/// with 1 when switching on. Switching on also calls ShakeIphone(30).
		/// </summary>
		public void shake()
		{
			if (GameDataManager.Instance.IsOpenShake(0))
			{
				ShakBtnText.text = "震动 OFF";
				GameDataManager.Instance.IsOpenShake(2);
				BtnImage.color = new Color(BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 0.2f);

			}
			else
			{
				ShakBtnText.text = "震动 ON";
				GameDataManager.Instance.IsOpenShake(1);

				GameDataManager.Instance.ShakeIphone(30);
				BtnImage.color = new Color(BtnImage.color.r, BtnImage.color.g, BtnImage.color.b, 1);

			}
		}

		/// <summary>
		/// When the manager is missing or userData is null, the label keeps whatever text it
		/// already had.
		/// </summary>
		public void SetUserData()
		{
			if (GameDataManager.IsExist() && GameDataManager.Instance.userData != null)
			{
				this.userIDText.text = string.Format("User ID : {0}", GameDataManager.Instance.userData.userID);
			}
		}

		public void SetVersionText()
		{
			if (versionText != null)
			{
				this.versionText.text = string.Format("Version : {0}", Application.version);
			}
		}

		/// <summary>
		/// Subscribes before redrawing, so later language changes also relabel the sound buttons
		/// while the panel is active; OnDisable removes the handler.
		/// </summary>
		void OnEnable()
		{
			LanguageManager.LanguageChanged += SetMusicBtnBySMOption;
			SetMusicBtnBySMOption();
		}

		void OnDisable()
		{
			LanguageManager.LanguageChanged -= SetMusicBtnBySMOption;
		}
		/// <summary>
		/// Uses the same null fallback as the click handlers, so buttons with legacy Text labels
		/// work too.
		/// </summary>
		private void SetMusicBtnBySMOption()
		{
			if (musicText != null)
			{
				SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
			}
			else
			{
				SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicButton.GetComponentInChildren<UnityEngine.UI.Text>(), SoundManager.Instance.MusicOn);
			}

			if (sfxText != null)
			{
				SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
			}
			else
			{
				SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxButton.GetComponentInChildren<UnityEngine.UI.Text>(), SoundManager.Instance.SfxOn);
			}
		}

		/// <summary>
		/// Lets other code force a redraw of the sound buttons.
		/// </summary>
		public void UpdateBtns()
		{
			SetMusicBtnBySMOption();
		}
		
	}
}
