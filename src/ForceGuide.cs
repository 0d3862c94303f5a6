/*
 * Serializable package of guide steps with an ID, a shown flag and a save key.
 */
using System.Collections.Generic;
using UnityEngine;

//強制指引Package
[System.Serializable]
public class ForceGuide
{
    public int guideID;
    public List<Guide> guideLists = new List<Guide>();
    public bool hadShow;
    public string saveKey = "";
}
