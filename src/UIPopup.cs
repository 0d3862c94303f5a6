/*
 * Singleton popup with a message, a bottom button, an optional top button and an optional video
 * button, shown and hidden through a CanvasGroup and, when present, an Animator bool. ShowPopup
 * fills the texts, adds listeners and pushes BackBtnAction onto MainUIInputManager's back-button
 * stack. Close pops that stack and calls CloseAction, which hides the popup and removes all
 * listeners. Showing twice without closing leaves the first call's listeners attached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using MiveVex.UI;
using MoreMountains.Tools;
using UnityEngine.Events;

public class UIPopup : Singleton<UIPopup> {

public UIPopup() {}
	public class PopupInfo
	{
		public string Text;

		public string FirstBtnStr;
		public string SecondBtnStr;

		public UnityAction FirstButtonAction;
		public UnityAction SecondButtonAction;

		public UnityAction videoBtnAction;
		/// <summary>
		/// Only the text and first button label are needed: a null second action hides the top
		/// button, and a null video action hides the video button.
		/// </summary>
		public PopupInfo(string text, string FirstBtnString, UnityAction FitrstBtnAction = null, string SecondBtnString = null, UnityAction SecondBtnAction = null, UnityAction videoBtnAction = null)
		{
			Text = text;

			FirstBtnStr = FirstBtnString;
			FirstButtonAction = FitrstBtnAction;

			SecondBtnStr = SecondBtnString;
			SecondButtonAction = SecondBtnAction;

			this.videoBtnAction = videoBtnAction;
		}
	}

	public Button TopButton;
	public Button BottomButton;
	public Button videoBtn;

	public TextMeshProUGUI TopText;
	public TextMeshProUGUI BottomText;

	public Text PopupText;

	CanvasGroup CG;

	public bool isOn;

	public PopupInfo lastPopupInfo;

	public Animator MainAnimator;

	protected override void Awake()
	{
		base.Awake();
		CG = GetComponent<CanvasGroup>();

		isOn = false;
		// Starts invisible and not blocking input.
		CG.alpha = 0;
		CG.blocksRaycasts = false;
	}


	/// <summary>
	/// With an Animator only the IsPopupShow bool is set; blocksRaycasts is set either way, so
	/// input blocking follows isOn.
	/// </summary>
	public void OnWithAnimation() {
		if (MainAnimator != null)
		{
			MainAnimator.SetBool("IsPopupShow", true);
		}
		else
		{
			CG.alpha = 1;
		}

		isOn = true;
		CG.blocksRaycasts = true;

	}

	public void OffWithAnimation() {
		if (MainAnimator != null)
		{
			MainAnimator.SetBool("IsPopupShow", false);
		}
		else
		{
			CG.alpha = 0;
		}
		isOn = false;
		CG.blocksRaycasts = false;
	}

	public void ShowPopup(PopupInfo info)
	{
		lastPopupInfo = info;

		OnWithAnimation();

		PopupText.text = info.Text;

		BottomText.text = info.FirstBtnStr;
		// A bottom button without an action just closes; one with an action does not close by
		// itself.
		if (info.FirstButtonAction != null)
		{
			BottomButton.onClick.AddListener(info.FirstButtonAction);
		}
		else
		{
			BottomButton.onClick.AddListener(Close);
		}
		if (info.SecondButtonAction != null)
		{
			TopButton.gameObject.SetActive(true);
			// The top button runs its action and then Close.
			TopButton.onClick.AddListener(info.SecondButtonAction);
			TopButton.onClick.AddListener(Close);
			TopText.text = info.SecondBtnStr;
		}
		else
		{
			TopButton.gameObject.SetActive(false);
		}
		if (info.videoBtnAction != null)
		{
			videoBtn.gameObject.SetActive(true);
			// The video button replaces the top button, even when a second action was given.
			TopButton.gameObject.SetActive(false);
			videoBtn.onClick.AddListener(info.videoBtnAction);
		}
		else
		{
			videoBtn.gameObject.SetActive(false);
		}

		if (Singleton<MainUIInputManager>.IsExist())
		{
			MainUIInputManager.backBtnJobStack.Push(BackBtnAction);
		}
	}

	void BackBtnAction()
	{
		// A back press runs the first button's action, then hides and clears the popup without
		// popping the back-button stack.
		if (lastPopupInfo.FirstButtonAction != null)
		{
			lastPopupInfo.FirstButtonAction.Invoke();
		}
		CloseAction();
	}

	void CloseAction()
	{
		OffWithAnimation();

		// The top, bottom and video buttons are all cleared here.
		TopButton.onClick.RemoveAllListeners();
		BottomButton.onClick.RemoveAllListeners();
		videoBtn.onClick.RemoveAllListeners();

		TopText.text = null;
		BottomText.text = null;
		PopupText.text = null;
	}

	public virtual void Close()
	{
		// Pops whatever handler is on top, and skips the pop when the stack is empty.
		if (MainUIInputManager.backBtnJobStack.Count != 0)
		{
			MainUIInputManager.backBtnJobStack.Pop();
		}

		CloseAction();
	}
}
