/// <summary>
/// Stats for a level, read from the new table.
/// </summary>
public class NewLevelConfigurationTable
{
    public int levelid;
    public int mapid;
    public int damage;
    public int hp;
    public int def;
    public int gold;
    public int exp;
    public int score;
    public int diamond;
}
