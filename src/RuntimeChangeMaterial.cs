/*
 * On Start, replaces every shared material on this object's and its children's MeshRenderers with
 * the ThemeManager.RuntimeMaterialCache result, passing each entry through without a null check.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class RuntimeChangeMaterial : MonoBehaviour {
  public MeshRenderer[] changeableRenderers;
  private void Start() {
    MeshRenderer[] myMeshes = GetComponentsInChildren<MeshRenderer>();
    for (int j = 0; j < myMeshes.Length; j++) {

      Material[] mats = myMeshes[j].sharedMaterials;
      for (int i = 0; i < mats.Length; i++) {
        Material mat = ThemeManager.RuntimeMaterialCache(mats[i]);
        mats[i] = mat;
      }
      myMeshes[j].sharedMaterials = mats;
    }
  }
}
