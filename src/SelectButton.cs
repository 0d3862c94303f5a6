/*
 * Switches a group of buttons so that only the one matching a State is active, and fills in the
 * cost text when the state is Purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectButton : MonoBehaviour {
	public enum State {
		Purchase,
		Equip,
		Equiped
	}
	public GameObject[] Buttons;
	public TextMeshProUGUI CostText;

	/// <summary>
	/// Buttons[i] is active only when i equals the enum value. For Purchase, board data sets the
	/// cost with sprite 5 and its price; character data sets it with sprite 6 and its jewel price,
	/// and wins if both are passed.
	/// </summary>
	public void SetState(State state, BoardData bd = null,CharacterData cd = null) {
		for (int i = 0; i < Buttons.Length; i++) {
			if (((int)state) == i)
            {
                if (Buttons[i].activeInHierarchy == false) Buttons[i].SetActive(true);

                if ((int)state == 0)
                {
					if (bd != null) {
						CostText.text = string.Format("{0} {1}", "<sprite=5>", bd.price.ToString());
					}
                    if (cd != null)
                    {
						CostText.text = cd.price.ToString();
                        CostText.text = string.Format("{0} {1}", "<sprite=6>",cd.jewelPrice.ToString());
                    }
                }
            }
			else
				Buttons[i].SetActive(false);
		}
	}
}
