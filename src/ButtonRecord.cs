/*
 * Holds an isShowAd flag that Awake resets to false; SetStatus and ClickHandler have no body.
 */
using UnityEngine;

public class ButtonRecord : MonoBehaviour
{
    public bool isShowAd { get; set; }

    void Awake()
    {
        isShowAd = false;
    }

    void Start()
    {

    }

    public void SetStatus(CoinType _coinType, string _value)
    {

    }

    public void ClickHandler()
    {

    }
}
