/*
 * On Start, swaps every non-null shared material on this object's MeshRenderer and on its
 * children's renderers for the result of ThemeManager.RuntimeMaterialCache. Unity's
 * GetComponentsInChildren includes this object, so its own renderer is handled in both passes.
 */
using MoreMountains.Tools;
using UnityEngine;

public class RuntimeChangeEnv : MonoBehaviour {
  private void Start() {
    MeshRenderer myMesh = GetComponent<MeshRenderer>();
    MeshRenderer[] childMeshes = GetComponentsInChildren<MeshRenderer>();

    if (myMesh) {
      Material[] myMaterials = myMesh.sharedMaterials;
      if (myMaterials != null) {
        for (int i = 0; i < myMaterials.Length; i++) {
          var myMat = myMaterials[i];
          if (myMat != null) {
            myMaterials[i] = ThemeManager.RuntimeMaterialCache(myMat);
          }
        }
        // sharedMaterials returns a copy of the array, so the edited array must be assigned back
        // to take effect.
        myMesh.sharedMaterials = myMaterials;
      }
    }
    if (childMeshes != null) {
      foreach (var item in childMeshes) {
        Material[] mats = item.sharedMaterials;
        for (int i = 0; i < mats.Length; i++) {
          var mat = mats[i];
          if (mat != null) {
            mats[i] = ThemeManager.RuntimeMaterialCache(mat);
          }
        }
        item.sharedMaterials = mats;
      }
    }
  }
}
