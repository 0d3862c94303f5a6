/*
 * Serializable pairing of a Unity Gradient with a ratio that the Inspector limits to 0 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class GradientSet {
  public Gradient gradient;
  [Range(0f, 1f)]
  public float ratio;
}
