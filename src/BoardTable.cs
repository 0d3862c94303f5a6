/*
 * Board data row whose coin bonus and price are derived from its level through coefficients a to
 * d; only fields without NonSerialized take part in Unity serialization.
 */
using JsonFx.Json;
using UnityEngine;

[System.Serializable]
public class BoardTable {
	public int ID;
	public string Name;
	public int Level;
	[System.NonSerialized]
	public int rarity;
	public float CoinAdition;
	public int price;
	[System.NonSerialized]
	public float a;
	[System.NonSerialized]
	public float b;
	[System.NonSerialized]
	public float c;
	[System.NonSerialized]
	public float d;
	public string icon;
	[System.NonSerialized]
	public int allowVideoLuck;
	[System.NonSerialized]
	public int VideoCount;

	public void CalculationCoinAdition()
	{
		CoinAdition = a + (Level - 1) * b;
	}

	public void CalculationPrice()
	{
		// With a=1, b=2, c=2, d=10 and Level 4: (1+3·2)·log₂4·10 = 140. Level 1 gives log 0, so
		// the price is 0.
		price = Mathf.CeilToInt((a + (Level - 1) * b) * Mathf.Log(Level, c) * d);
	}
}
