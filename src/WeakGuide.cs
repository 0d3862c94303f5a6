/*
 * Serializable list of guide steps, with no ID or shown flag.
 */
using System.Collections.Generic;
using UnityEngine;

//弱指引Package
[System.Serializable]
public class WeakGuide
{
    public List<Guide> guideLists = new List<Guide>();
}
