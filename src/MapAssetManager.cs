using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// Unity still calls the empty Awake and Start.
/// </summary>
public class MapAssetManager : MonoBehaviour {

	private void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		
	}

}
