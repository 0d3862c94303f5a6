/*
 * At Awake, rebuilds the shared material list of each assigned renderer. Materials whose name
 * matches OriginalMaterialName are replaced by ThemeManager's cached TargetMaterialName material,
 * and every other one by ThemeManager.RuntimeMaterialCache's result for it.
 */
using System;
using UnityEngine;

public class DynamicMaterialObject : MonoBehaviour
{
    [Serializable]
    public struct MaterialSwap
    {
        public string OriginalMaterialName;
        public string TargetMaterialName;
    }

    public MaterialSwap SwapMaterials;
    public MeshRenderer[] DynamicFogMesh;

    void Awake()
    {
        MakeCache(DynamicFogMesh);
    }

    void MakeCache(MeshRenderer[] meshes)
    {
        foreach (var mesh in meshes)
        {
            if (mesh == null) continue;

            var materials = mesh.sharedMaterials;
            var toSet = new Material[materials.Length];

            for (int i = 0; i < materials.Length; i++)
            {
                var mat = materials[i];
                if (mat.name.Equals(SwapMaterials.OriginalMaterialName))
                {
                    toSet[i] = ThemeManager.FindCache(SwapMaterials.TargetMaterialName);
                }
                else
                {
                    toSet[i] = ThemeManager.RuntimeMaterialCache(mat);
                }
            }

            // The array is assigned back whole, since changing entries of the returned
            // sharedMaterials array does not touch the renderer.
            mesh.sharedMaterials = toSet;
        }
    }
}
