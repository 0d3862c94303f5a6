using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a price button as affordable (Normal) or not (Gray). Gray greys the button's image and
/// makes its Button non-interactable, since the purchase popups do not check the price themselves;
/// Normal restores the image colour and the click.
/// </summary>
public class ButtonImageComponent : MonoBehaviour
{
    public enum ButtonStatus { Normal, Gray }

    public Color grayColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private Color normalColor;
    private bool normalColorSaved;

    public void SetButtonStatus(ButtonStatus status)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            // The first call records the colour the button had, so Normal can bring it back.
            if (!normalColorSaved)
            {
                normalColor = image.color;
                normalColorSaved = true;
            }
            image.color = status == ButtonStatus.Gray ? grayColor : normalColor;
        }
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.interactable = status == ButtonStatus.Normal;
        }
    }
}
