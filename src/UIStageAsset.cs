/*
 * Asset type, created from the UIStageAsset create menu, that holds an editable array of UI
 * stages, each with its name, model prefab, fog colour, background gradient, lock flag and colour
 * sets.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "UIStageAsset")]
public class UIStageAsset : ScriptableObject {

    /// <summary>
    /// Marked Serializable so the entries appear in the Inspector and are saved with the asset.
    /// </summary>
    [System.Serializable]
    public class UIStage
    {
        public string name;
        public GameObject modelPrefab;
        public Color fogColor;
        public Gradient backGradient;
        public bool isLocked;
        public ColorSet[] ColorSets;
    }

    public UIStage[] stages;
}
