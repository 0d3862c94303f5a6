/*
 * Scales the trail time and particle start lifetime linearly with the combo count, which is
 * clamped to maxCombo.
 */
using UnityEngine;

public class HandsEffect : MonoBehaviour {
  public ParticleSystem ps;
  public TrailRenderer trail;

  public int maxCombo = 30;
  public float maxTime = 0.36f;
  public float maxStartLifeTime = 0.6f;

  public float max3DStartSizeY = 1.2f;

  public void SetEffect(int comboCount) {
    // For example, combo 15 of 30 gives a ratio of 0.5, a trail time of 0.18 s and a start
    // lifetime of 0.3 s.
    float ratio = Mathf.Clamp(comboCount, 0, maxCombo) / (float)maxCombo;
    trail.time = maxTime * ratio;
    ps.startLifetime = maxStartLifeTime * ratio;
  }
}
