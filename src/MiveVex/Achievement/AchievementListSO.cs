/*
 * Asset holding a list of achievement templates, which the manager loads from Resources by path
 * and copies entry by entry.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MiveVex.Achievement
{
	[CreateAssetMenu(fileName = "AchievementList", menuName = "MiveVex/Snow Run Achievement List")]
	public class AchievementListSO : ScriptableObject
	{
		public List<SnowRunAchievement> achievements;

		public string AchievementsListID = "AchievementList";
	}
}
