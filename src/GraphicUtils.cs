/*
 * Static helpers that set or animate color properties on materials and colors on UI Images. Each
 * Lerp entry point applies the color at once unless it gets a duration above 0 and a MonoBehaviour
 * to host a coroutine. In that case, the Lerping coroutines move the colors frame by frame and set
 * the exact target at the end. BlinkColor chains seven such fades that alternate between a given
 * color and ThemeManager's runtime fever color. The multi-color variants pair colorIds[j] with
 * colors[j], so colors must be at least as long as colorIds.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GraphicUtils {

  #region Lerp
  /* monoObject이 설정되지 않은 경우 바로 바뀝니다. */
  public static void LerpColor(int shaderID, Color newColor, float duration = 0f, MonoBehaviour monoObject = null, params Material[] targetMat) {
    if (duration > 0f && monoObject != null) {
      monoObject.StartCoroutine(Lerping(shaderID, newColor, duration, targetMat));
    }
    else {
      for (int i = 0; i < targetMat.Length; i++) {
        targetMat[i].SetColor(shaderID, newColor);
      }
    }
  }

  /* monoObject이 설정되지 않은 경우 바로 바뀝니다. */
  public static void LerpColor(int shaderID, Color newColor, float duration = 0f, MonoBehaviour monoObject = null, params Image[] image) {
    // Image colors are forced to full opacity. shaderID is passed along but never used for images.
    Color vector = new Color(newColor.r, newColor.g, newColor.b, 1f);
    if (duration > 0f && monoObject != null) {
      monoObject.StartCoroutine(Lerping(shaderID, vector, duration, image));
    }
    else {
      for (int i = 0; i < image.Length; i++) {
        image[i].color = vector;
      }
    }
  }

  public static void BlinkColor(int colorId, Color newColor, float duration = 0f, MonoBehaviour monoObject = null, params Material[] targetMat) {
    // This needs a non-null monoObject, because the coroutine is started on it with no fallback.
    monoObject.StartCoroutine(BlinkColor(colorId, newColor, duration, targetMat));
  }

  /// <summary>
  /// Each of the seven fades takes duration/7, and the sequence ends on newColor. For example, a
  /// duration of 1.4 gives 0.2 s per fade. The fever color is read again at the start of each fade
  /// toward it.
  /// </summary>
  static IEnumerator BlinkColor(int colorId, Color newColor, float duration, params Material[] targetMats) {

    yield return Lerping(colorId, newColor, duration/7f, targetMats);
    yield return Lerping(colorId, Singleton<ThemeManager>.Instance.runtimeFeverColor.color, duration/7f, targetMats);
    yield return Lerping(colorId, newColor, duration / 7f, targetMats);
    yield return Lerping(colorId, Singleton<ThemeManager>.Instance.runtimeFeverColor.color, duration / 7f, targetMats);
    yield return Lerping(colorId, newColor, duration / 7f, targetMats);
    yield return Lerping(colorId, Singleton<ThemeManager>.Instance.runtimeFeverColor.color, duration / 7f, targetMats);
    yield return Lerping(colorId, newColor, duration / 7f, targetMats);
  }

  public static void SetColor(int colorId, Color newColor, params Material[] targetMats) {
    for (int i = 0; i < targetMats.Length; i++) {
      targetMats[i].SetColor(colorId, newColor);
    }
  }

  /// <summary>
  /// Each frame lerps from the material's current color rather than a stored start, with factor
  /// t/duration. The first frame therefore changes nothing, and the motion eases in instead of
  /// staying linear. With a duration of 0 or less, the loop is skipped and the target is set at
  /// once.
  /// </summary>
  static IEnumerator Lerping(int shaderID, Color newColor, float duration, params Material[] targetMats) {
    float t = 0f;
    while (t < duration) {
      for (int i = 0; i < targetMats.Length; i++) {
        Color color = Color.Lerp(targetMats[i].GetColor(shaderID), newColor, t / duration);
        targetMats[i].SetColor(shaderID, color);
      }
      t += Time.deltaTime;
      yield return null;
    }

    // The final pass sets the exact target, since t can stop short of reaching the full factor of
    // 1.
    for (int i = 0; i < targetMats.Length; i++) {
      targetMats[i].SetColor(shaderID, newColor);
    }
  }

  /// <summary>
  /// Uses the same frame-by-frame easing as the material version, applied to each Image's color.
  /// </summary>
  static IEnumerator Lerping(int shaderID, Color newColor, float duration, params Image[] images) {
    float t = 0f;
    while (t < duration) {
      for (int i = 0; i < images.Length; i++) {
        Color color = Color.Lerp(images[i].color, newColor, t / duration);
        images[i].color = color;
      }
      t += Time.deltaTime;
      yield return null;
    }

    for (int i = 0; i < images.Length; i++) {
      images[i].color = newColor;
    }
  }

  #endregion

  #region Multi
  /// <summary>
  /// Sets every paired color on every material at once, with no animation.
  /// </summary>
  public static void SetMultiColor(int[] colorIds, Color[] colors, params Material[] targetMats) {
    for (int i = 0; i < targetMats.Length; i++) {
      var mat = targetMats[i];
      for (int j = 0; j < colorIds.Length; j++) {
        mat.SetColor(colorIds[j], colors[j]);
      }
    }
  }

  public static void LerpMultiColor(int[] colorIds, Color[] colors, float duration = 0f, MonoBehaviour monoObject = null, params Material[] targetMats) {
    if (duration > 0f && monoObject != null) {
      monoObject.StartCoroutine(Lerping(colorIds, colors, duration, targetMats));
    }
    else {
      for (int i = 0; i < targetMats.Length; i++) {
        var mat = targetMats[i];
        for (int j = 0; j < colorIds.Length; j++) {
          mat.SetColor(colorIds[j], colors[j]);
        }
      }
    }
  }

  /// <summary>
  /// Eases several properties together with the per-frame scheme of the single-color version, then
  /// sets the exact targets.
  /// </summary>
  static IEnumerator Lerping(int[] colorIds, Color[] colors, float duration, params Material[] targetMats) {
    float t = 0f;
    while (t < duration) {
      for (int i = 0; i < targetMats.Length; i++) {
        var mat = targetMats[i];
        for (int j = 0; j < colorIds.Length; j++) {
          Color color = Color.Lerp(mat.GetColor(colorIds[j]), colors[j], t / duration);
          mat.SetColor(colorIds[j], color);
        }
      }
      t += Time.deltaTime;
      yield return null;
    }

    for (int i = 0; i < targetMats.Length; i++) {
      var mat = targetMats[i];
      for (int j = 0; j < colorIds.Length; j++) {
        mat.SetColor(colorIds[j], colors[j]);
      }
    }
  }
  #endregion
}
