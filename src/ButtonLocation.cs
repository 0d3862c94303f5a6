using UnityEngine;

/// <summary>A button a guide step can point at (inspector list GuideSystem.buttonLocations).</summary>
[System.Serializable]
public class ButtonLocation
{
    public GameObject obj;
}
