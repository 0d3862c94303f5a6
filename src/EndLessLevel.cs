/*
 * Tracks one endless-mode task by id. Progress is NewValue minus StartValue, checked against and
 * divided by the table target. IsComplete stays true once that difference reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;

[SerializeField]
public class EndLessLevel
{

	public int id;
	public bool IsComplete;
	public int NewValue;
	public int StartValue;

	public EndLessLevelTask EndTaskTable
	{
		get
		{
			return Singleton<TableManager>.Instance.GetEndLevelTask(id);
		}
	}

	public bool IsCompleteTask()
	{
		if (IsComplete)
			return IsComplete;
			
		if (NewValue - StartValue >= EndTaskTable.target) {
			IsComplete = true;
			return true;
		}
		return false;
	}

	public float FillAmount()
	{
		return (float)(NewValue- StartValue) / (float)EndTaskTable.target;
	}
}
