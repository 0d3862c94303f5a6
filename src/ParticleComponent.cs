/*
 * Shows a hit effect when the player enters the trigger. hitOnOb is hidden at Start, then on entry
 * it is shown for destoryWaitTime seconds while hitOffOb is hidden for the same span and restored
 * after. alreadyCo is set on the first hit and never cleared, so the swap plays once per object.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

public class ParticleComponent : MonoBehaviour
{
    public GameObject hitOffOb, hitOnOb;
    bool alreadyCo;
    float destoryWaitTime;
    SlowComponent slowComp;

    private void Start()
    {
        if (hitOnOb != null)
        {
            hitOnOb.SetActive(false);
        }

        if (transform.GetComponent<SlowComponent>() != null)
        {
            slowComp = transform.GetComponent<SlowComponent>();
            // Outlasts a slow on the same object by a second: slowTime 1 gives a 2-second swap.
            destoryWaitTime = slowComp.slowTime + 1;
        }
        else
        {
            destoryWaitTime = 1f;
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.CompareTag("Player") && !alreadyCo && hitOnOb != null)
        {
            StartCoroutine(OnParticleCo());
        }
    }

    IEnumerator OnParticleCo()
    {
        alreadyCo = true;

        if (hitOffOb != null)
        {
            hitOffOb.SetActive(false);
            hitOnOb.SetActive(true);
            yield return new WaitForSeconds(destoryWaitTime);

            hitOffOb.SetActive(true);
            hitOnOb.SetActive(false);
        }
        else
        {
            hitOnOb.SetActive(true);
            yield return new WaitForSeconds(destoryWaitTime);

            hitOnOb.SetActive(false);
        }
    }
}
