/*
 * Draws the player's health in one of two modes chosen by barType. Box mode uses rows of boxes
 * worth 50 HP each, split into four 12.5-HP segments; gauge mode uses a single fill image. Awake
 * wraps each HPBoxGO entry and flattens the segment images into one array ordered from lowest HP
 * to highest, which UpdateHealth indexes by HP / 12.5. UpdateHealth sets what is lit and recolours
 * it, then starts MovementEffects coroutines tagged "Increase" or "Decrease" that flash segments.
 * At 50 HP or less outside fever it also starts a looping red frame pulse, whose handle
 * GetHeartItem and later UpdateHealth calls use to stop it.
 */
using MiveVex;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarUI : Singleton<HealthBarUI>
{
    public enum BarType
    {
        Gauge,
        Box
    }

    public BarType barType;

    public GameObject[] HPBoxGO;

    /// <summary>
    /// One wrapper per HPBoxGO entry, in the same order; box k covers HP from k*50 to (k+1)*50.
    /// </summary>
    private HPBox[] _hpbox;

    /// <summary>
    /// Four images per box, HP1 at k*4 through HP4 at k*4+3, so index n covers HP from n*12.5 to
    /// (n+1)*12.5; for example index 6 covers 75 to 87.5.
    /// </summary>
    private Image[] _healthBarMaterials;

    public Image HPGuage;
    public Image _healthGaugeMaterial;
    public Image _healthGuageFrame;

    /// <summary>
    /// Handle of the last increase flash, killed when the direction of change flips.
    /// </summary>
    private MovementEffects.CoroutineHandle healthBarCoHandler;

    /// <summary>
    /// Direction passed to the previous UpdateHealth call that got past the initialize and fever
    /// checks.
    /// </summary>
    private bool prevIncreaseOrDecrease;

    /// <summary>
    /// Handle of the running SetAlert pulse; killing it and calling SetFrameColor(Color.white) is
    /// how each path clears the alert.
    /// </summary>
    private MovementEffects.CoroutineHandle healthBarFrameCoHandler;

    private RectTransform _rect;
    private RectTransform _hpGuageRect;

    private float hpGuageMaxWidth;

    protected override void Awake()
    {
        base.Awake();

        // Each HPBoxGO entry needs at least four children carrying Image components, or this array
        // holds null entries.
        _hpbox = new HPBox[HPBoxGO.Length];
        _healthBarMaterials = new Image[HPBoxGO.Length * 4];

        for (int i = 0; i < HPBoxGO.Length; i++)
        {
            _hpbox[i] = new HPBox(HPBoxGO[i].transform);
            _healthBarMaterials[i*4]       = _hpbox[i].HP1.GetComponent<Image>();
            _healthBarMaterials[i * 4 + 1] = _hpbox[i].HP2.GetComponent<Image>();
            _healthBarMaterials[i * 4 + 2] = _hpbox[i].HP3.GetComponent<Image>();
            _healthBarMaterials[i * 4 + 3] = _hpbox[i].HP4.GetComponent<Image>();
        }

        _rect = this.GetComponent<RectTransform>();
        _hpGuageRect = this.HPGuage.GetComponent<RectTransform>();
        hpGuageMaxWidth = _rect.rect.width;
    }

    /// <summary>
    /// Kills all tagged flashes, then replays the increase flash on every box segment with a 0.01 s
    /// stagger per index (index 10 starts after 0.1 s), or once on the gauge. IncreaseHealthEffect
    /// activates its image, so all segments end lit. The alert pulse is stopped and the frame reset
    /// to white.
    /// </summary>
    public void GetHeartItem()
    {
        MovementEffects.Timing.KillCoroutines("Increase");
        MovementEffects.Timing.KillCoroutines("Decrease");

        if (barType == BarType.Box)
        {
            for (int i = 0; i < _healthBarMaterials.Length; i++)
            {
                MovementEffects.Timing.RunCoroutine(IncreaseHealthEffect(_healthBarMaterials[i], 1f, i * 0.01f));
            }
        }
        else
        {
            MovementEffects.Timing.RunCoroutine(IncreaseHealthEffect(_healthGaugeMaterial, 1f, 0f));
        }

        MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
        SetFrameColor(Color.white);
    }

    /// <summary>
    /// isInitialize only sets the lit state and colours and clears the alert, with no flashes.
    /// isAutoDecrease is read only in gauge mode, where it skips the decrease flash. During fever
    /// no flashes start, and the alert is only cleared once HP rises above 50.
    /// </summary>
    public void UpdateHealth(float totalHP, float currentHP, bool isIncrease = false, bool isInitialize = false, bool isAutoDecrease = false)
    {
        if(barType == BarType.Box)
        {
            for (int i = 1; i <= _hpbox.Length; i++)
            {
                // Boxes are enabled while their whole 50 HP fits in totalHP. The first box that
                // does not fit is hidden and the loop stops, leaving any later boxes as they were.
                // With totalHP 120, boxes 1 and 2 show and box 3 is hidden.
                if(i*50 <= totalHP)
                {
                    _hpbox[i-1].ParentGO.SetActive(true);
                }
                else
                {
                    _hpbox[i-1].ParentGO.SetActive(false);
                    break;
                }

                //50 체력을 모두 차지하는 경우
                if (i * 50 <= currentHP)
                {
                    _hpbox[i - 1].HP4.gameObject.SetActive(true);
                    _hpbox[i - 1].HP3.gameObject.SetActive(true);
                    _hpbox[i - 1].HP2.gameObject.SetActive(true);
                    _hpbox[i - 1].HP1.gameObject.SetActive(true);
                }
                //50 체력이 모두 빈 경우
                else if ((i-1) * 50 >= currentHP)
                {
                    _hpbox[i - 1].HP4.gameObject.SetActive(false);
                    _hpbox[i - 1].HP3.gameObject.SetActive(false);
                    _hpbox[i - 1].HP2.gameObject.SetActive(false);
                    _hpbox[i - 1].HP1.gameObject.SetActive(false);
                }
                //50체력의 일부를 차지하는 경우
                else
                {
                    // HP held inside this box: with currentHP 130 and i = 3, remainHP = 50 - (150
                    // - 130) = 30, which falls in the 37.5 band and lights HP1 to HP3.
                    float remainHP = 50f - (i * 50 - currentHP);

                    // [          |   ]
                    if(remainHP <= 12.5f)
                    {
                        _hpbox[i - 1].HP4.gameObject.SetActive(false);
                        _hpbox[i - 1].HP3.gameObject.SetActive(false);
                        _hpbox[i - 1].HP2.gameObject.SetActive(false);
                        _hpbox[i - 1].HP1.gameObject.SetActive(true);
                    }
                    // [        |    | ]
                    else if(remainHP <= 25f)
                    {
                        _hpbox[i - 1].HP4.gameObject.SetActive(false);
                        _hpbox[i - 1].HP3.gameObject.SetActive(false);
                        _hpbox[i - 1].HP2.gameObject.SetActive(true);
                        _hpbox[i - 1].HP1.gameObject.SetActive(true);
                    }
                    // [     |     |  ]
                    else if(remainHP <= 37.5f)
                    {
                        _hpbox[i - 1].HP4.gameObject.SetActive(false);
                        _hpbox[i - 1].HP3.gameObject.SetActive(true);
                        _hpbox[i - 1].HP2.gameObject.SetActive(true);
                        _hpbox[i - 1].HP1.gameObject.SetActive(true);
                    }
                    // [    |    |    |]
                    else if(remainHP <= 50f)
                    {
                        _hpbox[i - 1].HP4.gameObject.SetActive(true);
                        _hpbox[i - 1].HP3.gameObject.SetActive(true);
                        _hpbox[i - 1].HP2.gameObject.SetActive(true);
                        _hpbox[i - 1].HP1.gameObject.SetActive(true);
                    }
                    // all false
                    else
                    {
                        _hpbox[i - 1].HP4.gameObject.SetActive(false);
                        _hpbox[i - 1].HP3.gameObject.SetActive(false);
                        _hpbox[i - 1].HP2.gameObject.SetActive(false);
                        _hpbox[i - 1].HP1.gameObject.SetActive(false);
                    }
                }
            }

            
            // Every segment, lit or not, gets the character or fever colour at full alpha, which
            // also clears colour left by an interrupted flash.
            for (int i = 0; i < _healthBarMaterials.Length; i++)
            {
                if(FeverComponent.CurrentFeverStatus == FeverComponent.FeverType.NONE)
                {
                    _healthBarMaterials[i].color = ThemeManager.Instance.GetCurrentCharacterColor().GetAlphaColor(1);
                }
                else
                {
                    _healthBarMaterials[i].color = ThemeManager.Instance.runtimeFeverColor.color.GetAlphaColor(1);
                }
            }

            if (isInitialize)
            {
                MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                SetFrameColor(Color.white);
                return;
            }

            if (FeverComponent.CurrentFeverStatus == FeverComponent.FeverType.NONE)
            {
                // Only a flash in the opposite direction is stopped; one in the same direction
                // keeps running.
                if (healthBarCoHandler != null && healthBarCoHandler.IsRunning && prevIncreaseOrDecrease != isIncrease)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarCoHandler);
                }

                if (isIncrease)
                {
                    MovementEffects.Timing.KillCoroutines("Decrease");
                    // Flashes the top lit segment: 100 HP gives index 7. currentHP must be
                    // above 0 here, or the index becomes -1.
                    healthBarCoHandler = MovementEffects.Timing.RunCoroutine(IncreaseHealthEffect(_healthBarMaterials[Mathf.CeilToInt(currentHP / 12.5f) - 1], 1f, 0f), "Increase");
                }
                else
                {
                    MovementEffects.Timing.KillCoroutines("Decrease");
                    MovementEffects.Timing.KillCoroutines("Increase");

                    // 전구간 효과 중첩.
                    int i = Mathf.CeilToInt(currentHP / 12.5f);

                    // The lost segment and up to three above it are shown again and faded to
                    // transparent red. Index i+3 starts at 0 s and index i last at 0.06 s, so the
                    // fade runs downward toward the remaining health.
                    MovementEffects.Timing.RunCoroutine(DecreaseHealthEffect(_healthBarMaterials[i], 1f, 0.06f), "Decrease");
                    if (i+1 < _healthBarMaterials.Length)
                    {
                        MovementEffects.Timing.RunCoroutine(DecreaseHealthEffect(_healthBarMaterials[i+1], 1f, 0.04f), "Decrease");
                    }

                    if (i + 2 < _healthBarMaterials.Length)
                    {
                        MovementEffects.Timing.RunCoroutine(DecreaseHealthEffect(_healthBarMaterials[i + 2], 1f, 0.02f), "Decrease");
                    }

                    if (i + 3 < _healthBarMaterials.Length)
                    {
                        MovementEffects.Timing.RunCoroutine(DecreaseHealthEffect(_healthBarMaterials[i + 3], 1f, 0f), "Decrease");
                    }
                }
                prevIncreaseOrDecrease = isIncrease;

                if (healthBarFrameCoHandler != null && healthBarFrameCoHandler.IsRunning)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                }

                // At 50 HP or less the pulse restarts from white on each call; above 50 it is
                // stopped and the frame set to white.
                if (currentHP <= 50)
                {
                    healthBarFrameCoHandler = MovementEffects.Timing.RunCoroutine(SetAlert());
                }
                else
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                    SetFrameColor(Color.white);
                }

            }
            else
            {
                // During fever no new alert starts, and one already running keeps going until HP
                // goes above 50.
                if (currentHP > 50)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                    SetFrameColor(Color.white);
                }
            }
        }
        else
        {


            // 최대체력 기준 x값 최대치
            float totalWidth = _rect.rect.width;

            // 노란 게이지는 항상 맥스 체력과 같은 길이
            float guageWidth = totalHP / 300f * totalWidth;

            // 75 of 300 HP fills a quarter of the gauge.
            HPGuage.fillAmount = (float)currentHP / (float)totalHP;


            if (FeverComponent.CurrentFeverStatus == FeverComponent.FeverType.NONE)
            {
                _healthGaugeMaterial.color = ThemeManager.Instance.GetCurrentCharacterColor().GetAlphaColor(1);
            }
            else
            {
                _healthGaugeMaterial.color = ThemeManager.Instance.runtimeFeverColor.color.GetAlphaColor(1);
            }

            if (isInitialize)
            {
                MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                SetFrameColor(Color.white);
                return;
            }

            if (FeverComponent.CurrentFeverStatus == FeverComponent.FeverType.NONE)
            {


                if (healthBarCoHandler != null && healthBarCoHandler.IsRunning && prevIncreaseOrDecrease != isIncrease)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarCoHandler);
                }

                if (isIncrease)
                {
                    MovementEffects.Timing.KillCoroutines("Decrease");

                    healthBarCoHandler = MovementEffects.Timing.RunCoroutine(IncreaseHealthEffect(_healthGaugeMaterial, 1f, 0f), "Increase");
                }
                else
                {

                    // Automatic decreases only move the gauge; other decreases cancel running
                    // flashes and flash the gauge red before it eases back to the character
                    // colour.
                    if (!isAutoDecrease)
                    {
                        MovementEffects.Timing.KillCoroutines("Decrease");
                        MovementEffects.Timing.KillCoroutines("Increase");

                        MovementEffects.Timing.RunCoroutine(DecreaseHealthEffect(_healthGaugeMaterial, 1f, 0f), "Decrease");
                    }

                }
                prevIncreaseOrDecrease = isIncrease;

                if (healthBarFrameCoHandler != null && healthBarFrameCoHandler.IsRunning)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                }

                if (currentHP <= 50)
                {
                    healthBarFrameCoHandler = MovementEffects.Timing.RunCoroutine(SetAlert());
                }
                else
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                    SetFrameColor(Color.white);
                }
            }
            else
            {
                if (currentHP > 50)
                {
                    MovementEffects.Timing.KillCoroutines(healthBarFrameCoHandler);
                    SetFrameColor(Color.white);
                }
            }
        }
    }

    /// <summary>
    /// Loops until its handle is killed, easing the frame toward red for 0.3 s and back toward
    /// white for 0.3 s. Each step lerps from the current frame colour, read from box 0 in box mode
    /// since SetFrameColor gives all boxes one colour. The colour therefore closes a growing
    /// fraction of the remaining gap rather than moving linearly.
    /// </summary>
    private IEnumerator<float> SetAlert()
    {
        float duration = 0.3f;

        SetFrameColor(Color.white);

        while (true)
        {
            float elpasedTime = 0f;
            while (elpasedTime < duration)
            {
                Color prevFrameColor;

                if (barType == BarType.Box)
                    prevFrameColor = _hpbox[0].Frame.color;
                else
                    prevFrameColor = _healthGuageFrame.color;

                Color newColor = Color.Lerp(prevFrameColor, Color.red, elpasedTime / duration);

                SetFrameColor(newColor);

                yield return MovementEffects.Timing.WaitForOneFrame;
                elpasedTime += Time.deltaTime;
            }

            elpasedTime = 0;
            while (elpasedTime < duration)
            {

                Color prevFrameColor;

                if (barType == BarType.Box)
                    prevFrameColor = _hpbox[0].Frame.color;
                else
                    prevFrameColor = _healthGuageFrame.color;

                Color newColor = Color.Lerp(prevFrameColor, Color.white, elpasedTime / duration);

                SetFrameColor(newColor);

                yield return MovementEffects.Timing.WaitForOneFrame;
                elpasedTime += Time.deltaTime;
            }
        }
    }


    private void SetFrameColor(Color newColor)
    {
        if (barType == BarType.Box)
        {
            foreach (var p in _hpbox)
            {
                p.Frame.color = newColor;
            }
        }
        else
        {
            _healthGuageFrame.color = newColor;
        }
    }

    /// <summary>
    /// Waits startWaitDuration, shows the block, flashes it white over the first sixth of duration,
    /// then eases back to the character colour over the other five sixths; with duration 1 that is
    /// about 0.17 s and 0.83 s.
    /// </summary>
    private IEnumerator<float> IncreaseHealthEffect(Image healthBarBlock, float duration, float startWaitDuration)
    {
        yield return MovementEffects.Timing.WaitForSeconds(startWaitDuration);

        healthBarBlock.gameObject.SetActive(true);

        yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, Color.white, duration / 6));
        yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, ThemeManager.Instance.GetCurrentCharacterColor().GetAlphaColor(1), duration * 5 / 6));
    }

    /// <summary>
    /// After the delay the block is shown even if UpdateHealth hid it. In box mode it turns red,
    /// fades to transparent red and is hidden again; on the gauge it turns red and returns to the
    /// character colour.
    /// </summary>
    private IEnumerator<float> DecreaseHealthEffect(Image healthBarBlock, float duration, float startWaitDuration)
    {
        yield return MovementEffects.Timing.WaitForSeconds(startWaitDuration);

        healthBarBlock.gameObject.SetActive(true);

        if (barType == BarType.Box)
        {

            yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, Color.red, duration / 6));
            yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, Color.red.GetAlphaColor(0), duration * 5 / 6));

            healthBarBlock.gameObject.SetActive(false);
        }
        else
        {
            yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, Color.red, duration / 6));
            yield return MovementEffects.Timing.WaitUntilDone(ChangeColor(healthBarBlock, ThemeManager.Instance.GetCurrentCharacterColor().GetAlphaColor(1), duration * 5 / 6));
        }


        // A block hidden while transparent regains full character colour, so it shows correctly
        // when next activated.
        healthBarBlock.color = ThemeManager.Instance.GetCurrentCharacterColor().GetAlphaColor(1);



    }

    /// <summary>
    /// Each frame lerps from the image's current colour by t / duration, so the change eases rather
    /// than moving linearly. The final assignment lands exactly on newColor, and a zero duration
    /// sets it at once.
    /// </summary>
    private IEnumerator<float> ChangeColor(Image images, Color newColor, float duration)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            Color currColor = Color.Lerp(images.color, newColor, t / duration);
            images.color = currColor;
            yield return MovementEffects.Timing.WaitForOneFrame;
        }
        images.color = newColor;
    }




    private IEnumerator<float> BreakBlock(GameObject gameObject)
    {
        yield return MovementEffects.Timing.WaitForOneFrame;
    }


    /// <summary>
    /// Box mode returns the internal segment array itself, so a caller's changes to it reach this
    /// component; gauge mode returns a new one-element array.
    /// </summary>
    public Image[] GetHealthBarUIMatrial()
    {
        if (barType == BarType.Box)
        {
            return _healthBarMaterials;
        }
        else
        {
            return new UnityEngine.UI.Image[] { _healthGaugeMaterial };
        }
    }
}


/// <summary>
/// Wraps one box by child order: children 0 to 3 become HP4, HP3, HP2 and HP1, and child 4 supplies
/// Frame's Image. Any further children are ignored, and fewer children leave the later fields null.
/// </summary>
public class HPBox
{
    public Transform HP4;
    public Transform HP3;
    public Transform HP2;
    public Transform HP1;
    public Image Frame;

    public GameObject ParentGO;

    public HPBox(Transform parent)
    {
        ParentGO = parent.gameObject;

        int i = 0;
        foreach (Transform child in parent)
        {
            switch (i)
            {
                case 0:
                    HP4 = child;
                    break;
                case 1:
                    HP3 = child;
                    break;
                case 2:
                    HP2 = child;
                    break;
                case 3:
                    HP1 = child;
                    break;
                case 4:
                    Frame = child.GetComponent<Image>();
                    break;
            }
            i++;
        }
    }

}
