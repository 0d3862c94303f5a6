/*
 * Hides the privacy prompt at start when the PlayerPrefs flag is 1. acceptPrivacyPolicy sets that
 * flag and hides the prompt, so later launches skip it.
 */
using UnityEngine;

public class PrivacyPolicyManager : MonoBehaviour
{
    private void Start()
    {
        if (PlayerPrefs.GetInt("PrivacyPolicy",0) == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("Please agree to the privacy policy...");
        }

    }

    public void acceptPrivacyPolicy()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        gameObject.SetActive(false);
    }
}
