/*
 * On Awake, replaces the assigned Skybox's material with the ThemeManager runtime cache result
 * when the Skybox has a material.
 */
using MoreMountains.Tools;
using UnityEngine;

public class RuntimeChangeSkybox : MonoBehaviour {
  public Skybox changeableSkybox;
  private void Awake() {
    Material mat = changeableSkybox.material;
    if (mat != null) {
      Material skyboxMat = ThemeManager.RuntimeMaterialCache(mat);
      changeableSkybox.material = skyboxMat;
    }
  }
}
