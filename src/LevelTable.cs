/// <summary>Row of the TaskTable resource (TableManager.ParseLevel); no column is read.</summary>
public class LevelTable
{
}
