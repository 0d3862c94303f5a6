/// <summary>
/// Plain data row of per-level settings, holding fields only with no behavior.
/// </summary>
public class LevelConfigurationTable
{
    public int id;
    public int levelMap;
    public int powerReduce;
    public int powerIncrease;
    public int seppd;
    public int[] taskIdArr;
    public int videoDefeated;
    public int videoSucceed;
    public int random;
}
