/*
 * Holds the player's coin total as one long field, and construction sets nothing.
 */
using UnityEngine;

public class CurrencyManager
{
    public long TotalCoin;
    public CurrencyManager()
    {
    }
}
