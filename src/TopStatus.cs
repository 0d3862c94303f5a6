using lnrgame;
using TMPro;
using UnityEngine;

/// <summary>
/// Currency counters for the top bar: the wallet's coins (short form), jewels and keys, kept up to
/// date each frame.
/// </summary>
public class TopStatus : MonoBehaviour
{
    public TextMeshProUGUI CoinText;
    public TextMeshProUGUI JewelText;
    public TextMeshProUGUI KeyText;

    private void Start()
    {

    }

    private void Update()
    {
        MiveVex.GameDataManager data = MiveVex.GameDataManager.Instance;
        CoinText.text = data.GetLargeCoin();
        JewelText.text = string.Format("{0:n0}", data.totalJewel);
        KeyText.text = string.Format("{0:n0}", data.totalKeys);
    }
  
}
