/*
 * Plays the assigned clip whenever the object is enabled. SetAnimationReset returns the Animator
 * to "New State" and hides the object, and SerCoinLuckDraw forwards to CoinAward.
 */
using UnityEngine;

public class CoinLuckDrawBg : MonoBehaviour
{
    public AnimationClip animationClip;
    public CoinLuckDraw coinLuckDraw;

    private void OnEnable()
    {
        PlayAnimation();
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().Play(animationClip.name);
    }

    public void SetAnimationReset()
    {
        GetComponent<Animator>().Play("New State");
        gameObject.SetActive(false);
    }

    public void SerCoinLuckDraw()
    {
        coinLuckDraw.CoinAward();
    }




}
