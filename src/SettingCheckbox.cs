/*
 * Mirrors a Toggle's state in a target image's colour and a label: OnValueChanged reads
 * toggle.isOn and applies either the On or the Off colour and text. It takes no argument, so it
 * can be bound to the toggle's change event or called directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingCheckbox : MonoBehaviour {

    public Toggle toggle;
    public Image ToggleTarget;
    public Color OnColor;
    public Color OffColor;
    public TextMeshProUGUI TextOnOff;
    public string OnText;
    public string OffText;

	public void OnValueChanged()
    {
        if(toggle.isOn)
        {
            ToggleTarget.color = OnColor;
            TextOnOff.text = OnText;
        }
        else
        {
            ToggleTarget.color = OffColor;
            TextOnOff.text = OffText;
        }
    }
}
