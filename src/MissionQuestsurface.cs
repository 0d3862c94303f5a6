/// <summary>
/// One row of the task table; explain is planner text and GetExplain returns it unchanged.
/// </summary>
public class MissionQuestsurface
{
    /// <summary>
    /// 任务表的任务id
    /// </summary>
    public int id;
    /// <summary>
    /// 任务类型
    /// 1为累计
    /// 2为单品
    /// 3为收集
    /// </summary>
    public int taskType;
    /// <summary>
    /// 时间 多少天 累计任务类型要大于1
    /// </summary>
    public int taskValue;
    /// <summary>
    /// 策划备注说明文字
    /// </summary>
    public string explain;
    public string GetExplain()
    {
        return explain;
    }
}
