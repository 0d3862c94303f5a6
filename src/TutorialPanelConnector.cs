/*
 * Tutorial overlay. OpenPanel shows the panel after a delay and arms a full-screen invisible
 * button that hides the panel and runs a callback; the Show methods set the hint text, and
 * Movefinger animates the pointing finger.
 */
using System.Collections.Generic;
using System.Timers;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanelConnector : MonoBehaviour
{
    public Button InvisibleBtn;

    public Text textDesc;
    public GameObject finger;

    public void OpenPanel(System.Action onClickAction,float timer=0.5f)
    {
        Timing.RunCoroutine(OpenAfter(timer));

        // The listener removes all listeners on its first click, so the callback runs once.
        // Calling OpenPanel again before a click adds a second listener.
        InvisibleBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            InvisibleBtn.onClick.RemoveAllListeners();
            onClickAction?.Invoke();
        });
    }

    IEnumerator<float> OpenAfter(float v)
    {
        // The panel becomes active only after v seconds, while the button is armed at once.
        yield return Timing.WaitForSeconds(v);

        gameObject.SetActive(true);
    }
    private void OnDestroy()
    {
        InvisibleBtn.onClick.RemoveAllListeners();
    }

    public void ShowBoardSlide()
    {
        textDesc.text = "向左滑动切换滑板";
    }

    public void ShowUseNewBoard()
    {
        textDesc.text = "点击更换滑板";
    }

    public void ShowBoardLevelUp() { 

        textDesc.text = "点击升级滑板";
    }
    public void ShowBoardLevelUpExplain()
    {
        textDesc.text = "滑板说明";
    }
    public void GuideToMainPlayerBtn()
    {
        textDesc.text = "点击查看人物";
    }
    public void ShowCharacterLevelUpExplain()
    {
        textDesc.text = "人物升级说明";
    }

    public void Movefinger()
    {
        Debug.Log(finger.GetComponent<RectTransform>().anchoredPosition);
        Debug.Log(finger.GetComponent<RectTransform>().anchoredPosition-new Vector2(100,0));
        // Moves the finger 100 units left over one second, with a loop count of 100.
        LeanTween.move(finger.GetComponent<RectTransform>(), (finger.GetComponent<RectTransform>().anchoredPosition-new Vector2(100,0)), 1f).setLoopCount(100);
    }
}
