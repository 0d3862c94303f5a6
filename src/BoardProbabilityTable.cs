/*
 * Board probability table type: ITable's parse entry point over a private ID and values.
 */
using JsonFx.Json;

public class BoardProbabilityTable : ITable
{
    public void parse(string jsonStr)
    {
        
    }
    
    private int ID;

    int[] ProbabilityValues;
}
