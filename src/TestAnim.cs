/*
 * Test hooks that forward to a UIWinCanvas on the same object to play its coin animation or log
 * the coin target.
 */
using MiveVex.UI;
using UnityEngine;

public class TestAnim : MonoBehaviour
{
	
	public void show(bool isOn)
	{
		gameObject.transform.GetComponent<UIWinCanvas>().testCoinAnim(isOn);
	}
	
	public void Wordposition()
	{
		Debug.Log(gameObject.transform.GetComponent<UIWinCanvas>().ce.CoinDestination.position);
	}
}
