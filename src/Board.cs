/*
 * Board model component that replaces its colour renderers' shared materials with those from
 * ThemeManager.RuntimeMaterialCache, tints its main renderer, and can switch off its particle and
 * colour objects.
 */
using UnityEngine;
using MiveVex;

public class Board : MonoBehaviour
{
    public int index;
    public string Name;
    public Renderer[] BoardColorRenderer;
    public MeshRenderer BoardRenderer;

    public GameObject ParticleObject;

    public void SetRuntimeMaterials()
    {
        for (int i = 0; i < BoardColorRenderer.Length; i++)
        {
            var mr = BoardColorRenderer[i];
            if (mr == null)
                continue;

            // sharedMaterials returns a copy of the array, so the edited array must be assigned
            // back; null renderers are skipped.
            var materials = mr.sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                materials[j] = ThemeManager.RuntimeMaterialCache(materials[j]);
            }

            mr.sharedMaterials = materials;
        }
    }

    public void SetTintColor(Color tintColor)
    {
        // Using .material gives this renderer its own material instance, so the tint does not
        // reach other boards that share the asset.
        BoardRenderer.material.SetColor(GlobalShaderProps.TintColor, tintColor);
    }

    public void ParticleOff()
    {
        if (ParticleObject)
        {
            ParticleObject.SetActive(false);
        }
        if (BoardColorRenderer != null)
        {
            for (int i = 0; i < BoardColorRenderer.Length; i++)
            {
                BoardColorRenderer[i].gameObject.SetActive(false);
            }
        }
    }
}
