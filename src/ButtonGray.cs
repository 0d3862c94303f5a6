/*
 * Swaps a button's background and optional coin icon between normal and gray sprites:
 * RefreshButton(true) shows the normal pair, false shows the gray pair, and a null coinImage is
 * skipped.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGray : MonoBehaviour
{
    public Image bgImage;
    public Image coinImage;
    public Sprite normalBg;
    public Sprite grayBg;
    public Sprite normalCoin;
    public Sprite grayCoin;

   public void RefreshButton(bool _bo)
    {
       if(_bo)
        {
           
            bgImage.sprite = normalBg;
            if(coinImage != null)
                coinImage.sprite = normalCoin;
        }
        else
        {
            bgImage.sprite = grayBg;
            if (coinImage != null)
                coinImage.sprite = grayCoin;
        }
    }

}
