// Stand-in for the MobileBlur camera image effect (global MobileBlur): there is no renderer; the game only
// switches the component on and off.
using UnityEngine;

public class MobileBlur : MonoBehaviour
{
}
