/*
 * Per-level data row pairing waiting gold and level-clear rewards with their cost identifiers.
 */
using JsonFx.Json;

public class CoinAdditionTable
{
    public int level;

    public int wait_gold;

    public string wait_gold_costid;

    public int level_clear;

    public int level_addition;

    public string level_clear_costid;
}
