/*
 * Moves UI focus downward when a configured key is pressed. Update scans NavigationKeys for a key
 * pressed this frame, selects the current Selectable's downward neighbour and clicks into it first
 * if it is an InputField. Start caches the EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputNavigator : MonoBehaviour
{
    [SerializeField]
    public KeyCode[] NavigationKeys = new[] { KeyCode.Tab };
    EventSystem system;
    bool _keyDown = false;

    void Start()
    {
        system = EventSystem.current;
    }

    void Update()
    {
        _keyDown = false;
        // anyKeyDown skips scanning the key array on frames with no new press.
        if (Input.anyKeyDown)
        {
            foreach (KeyCode navigationKey in NavigationKeys)
            {
                if (Input.GetKeyDown(navigationKey))
                {
                    _keyDown = true;
                    break;
                }
            }
        }

        if (_keyDown)
        {
            var current = system.currentSelectedGameObject != null ? system.currentSelectedGameObject.GetComponent<Selectable>() : null;
            var next = current != null ? current.FindSelectableOnDown() : null;
            if (next != null)
            {
                InputField inputfield = next.GetComponent<InputField>();
                if (inputfield != null)
                    inputfield.OnPointerClick(new PointerEventData(system));
                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
            else
            {
                // Reached when nothing is selected or there is no neighbour below, so focus wraps
                // to the start.
                system.SetSelectedGameObject(system.firstSelectedGameObject, new BaseEventData(system));
            }
        }
    }
}
