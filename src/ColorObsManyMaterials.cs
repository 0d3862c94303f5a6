/*
 * Obstacle with several material slots. Only slots whose material is named blue, red, violet or
 * yellow get the theme's obstacle material for colorSet; all other slots keep their material.
 */
using UnityEngine;

public class ColorObsManyMaterials : ColorObstacle
{
    protected override void Awake()
    {
        base.Awake();
        RuntimeColorset colorset = ThemeManager.Instance.RandomColor();
        SetObstacleColor(colorset.ObsMaterial);
    }

    public override void SetObstacleColor(Material material)
    {
        if (renderer != null)
        {
            {
                // The replacement comes from ThemeManager by colorSet.id. A fresh array is built
                // and assigned because the sharedMaterials getter returns a copy, so editing it in
                // place would have no effect.
                Material[] materials = renderer.sharedMaterials;

                Material[] result = new Material[materials.Length];

                for (int i = 0; i < materials.Length; i++)
                {
                    Material mat = materials[i];
                    string matName = mat.name;

                    if (matName.Equals("blue") || matName.Equals("red") || matName.Equals("violet") || matName.Equals("yellow"))
                    {
                        var mat2 = ThemeManager.Instance.runtimeColorSets[colorSet.id].ObsMaterial;
                        result[i] = mat2;
                    }
                    else
                    {
                        result[i] = mat;
                    }
                }
                renderer.sharedMaterials = result;
            }
        }
    }

}
