/*
 * Gives subclasses a data manager in Awake: the game one if present, else the scene-test one.
 */
using UnityEngine;

namespace MiveVex
{
	public class DataManagerAccessClassParent : MonoBehaviour
	{
		protected DataManagerBase		dataManager;

		protected virtual void Awake(){
			if (GameDataManager.IsExist())
				dataManager = GameDataManager.Instance;
			else
				dataManager = SceneTestGameDataManager.Instance;
		}
	}
}
