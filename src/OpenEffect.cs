/*
 * Plays a light effect by activating its object, runs the stored callback when OnCoveredLight is
 * invoked, and then hides itself two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenEffect : MonoBehaviour
{
    System.Action callback = null;
    public void Play(System.Action callback)
    {
        // If the object is already active, only the callback is replaced.
        if (gameObject.activeSelf == true)
        {
            this.callback = callback;
        }
        else
        {
            this.callback = callback;
            gameObject.SetActive(true);
        }

    }

    public void OnCoveredLight()
    {
        if(callback != null)
        {
            callback();
        }
        StartCoroutine(WaitSetActive());
    }

    IEnumerator WaitSetActive()
    {
        yield return new WaitForSeconds(2.0f);
        gameObject.SetActive(false);
    }
}
