using lnrgame;
using TMPro;
using UnityEngine;

/// <summary>
/// Currency counters for the top bar; Start and Update are empty so the texts are not written here.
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
        
    }
  
}
