/*
 * Editor-creatable asset that holds an array of board prefabs.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MiveVex/UI Board Asset")]
public class UIBoardAsset : ScriptableObject {
	public GameObject[] BoardPrefabs;
}
