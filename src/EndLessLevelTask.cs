/*
 * Plain data row for an endless-mode task: type code, target, reward, difficulty.
 */
using MoreMountains.InfiniteRunnerEngine;

public class EndLessLevelTask
{
	public int task_id;
	public int task_type;
	public string task_desc;
	public int target;
	public int reward_type;
	public int reward_num;
	public int difficulty;
}
