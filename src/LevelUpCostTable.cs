/*
 * Row holding an ID and a map from integer keys to strings.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class LevelUpCostTable
{
    public int ID;
    
    public Dictionary<int, string> IDToLevelMap = new Dictionary<int, string>();
}
