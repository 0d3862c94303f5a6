/*
 * Keeps this object's Button and Image enabled: both are cached in Awake and re-enabled on every
 * Update, so disabling either one from elsewhere lasts at most one frame.
 */
using DG.Tweening;
using MiveVex;
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    private Image buttonImage;

    private Button button;
    // Use this for initialization
    void Awake()
    {
        buttonImage = GetComponent<Image>();
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
    }

    void onClick()
    {
    }


    void Update()
    {

        button.enabled = true;
        buttonImage.enabled = true;

    }
}
