/*
 * Reports whether any display other than the first is active.
 */
using UnityEngine;

public class MultiDisplayUtils : MonoBehaviour
{
	public static bool IsMultiDisplay()
	{
		if (Display.displays.Length == 1)
			return false;

		for (int i = 1; i < Display.displays.Length; ++i)
			if (Display.displays[i].active)
				return true;
		
		return false;
	}
}
