/*
 * Fades the inherited TintColor from one color to another over Duration seconds, one step per
 * frame, with alpha held at FixedAlpha; calls on an inactive object are dropped.
 */
using BlendModes;
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class BlendColorChangeComponent : BlendModeEffect
{
    [Range(0, 1)]
    public float FixedAlpha;
    public float Duration;

    public void ChangeColor(Color from, Color to)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ColorTransition(from, to));
        }
    }

    private IEnumerator ColorTransition(Color from, Color to)
    {
        float time = 0;

        while (time <= Duration)
        {
            // The first frame uses the exact from color, but the last step can land short of to,
            // because time may pass Duration between frames.
            Color newColor = Color.Lerp(from, to, time / Duration);
            newColor.a = FixedAlpha;

            TintColor = newColor;
            yield return null;

            time += Time.deltaTime;
        }
    }
}
