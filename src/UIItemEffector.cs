/*
 * Animates an item's board while it is unlocked and the component is enabled: it spins Rotator
 * around its local Y axis at Speed degrees per second and cycles the board material's tint through
 * ActivatedColors. SetBoardRenderer must run before SetLock, because SetLock writes to that
 * material directly. SetFocused enables or disables the component, which stops Update as well, and
 * drives the info panel's "IsOn" animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemEffector : MonoBehaviour
{
    public Image       LockIcon;
    public Color       LockedColor;
    public Gradient    ActivatedColors;
    public Transform   Rotator;
    [Header("Ability Info")]
    public GameObject  InfoPanel;
    public Text        AbilityName;
    public TMPro.TextMeshProUGUI       AbilityValue;
    public Animator    InfoPanelAnim;

    [Range(0, 360)]
    public float Speed      = 10;
    [Range(0, 30)]
    public float ColorTime  = 4;

    MeshRenderer       BoardRenderer;
    float              elapsedTime;

    bool  isLocked = true;

    BoardData _boardData;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
        if (!isLocked)
        {
            Vector3 targetLocalRotation = Rotator.localEulerAngles;
            float y = targetLocalRotation.y + Speed * Time.deltaTime;
            Rotator.localEulerAngles = new Vector3(targetLocalRotation.x, y, targetLocalRotation.z);

            if (BoardRenderer)
            {
                elapsedTime += Time.deltaTime;

                // Taking elapsedTime modulo ColorTime gives a gradient position from 0 to 1. For
                // example, 5 seconds with a ColorTime of 4 evaluates at 0.25, so the colours
                // repeat every ColorTime seconds.
                Color futureColor = ActivatedColors.Evaluate((elapsedTime % ColorTime) / ColorTime);

                BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, futureColor);
            }
        }
    }

    public void SetFocused(bool isFocused)
    {
        this.enabled = isFocused;
        if (InfoPanelAnim != null)
        {
            InfoPanelAnim.SetBool("IsOn", isFocused);
        }
    }

    public void SetBoardRenderer(MeshRenderer renderer)
    {
        this.BoardRenderer = renderer;
        // Sets the tint to the gradient's first colour key before Update starts cycling it.
        this.BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, this.ActivatedColors.colorKeys[0].color);
    }


    public void SetLock(bool isLock)
    {
        this.isLocked = isLock;

        if (isLock)
        {
            if (LockIcon)
            {
                LockIcon.enabled = true;

            }
            // A locked board is dimmed to brightness 0.4 and given LockedColor. Unlocking restores
            // brightness 1 but leaves the tint for Update to replace while the component is
            // enabled.
            this.BoardRenderer.material.SetFloat(GlobalShaderProps.Brightness, 0.4f);
            this.BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, this.LockedColor);
        }
        else
        {
            BoardRenderer.material.SetFloat(GlobalShaderProps.Brightness, 1f);

            if (LockIcon)
            {
                LockIcon.enabled = false;

            }
        }
    }

    public void SetAbilityDetail(BoardData boardData)
    {
        this._boardData = boardData;
    }
}
