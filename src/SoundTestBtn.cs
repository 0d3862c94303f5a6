/*
 * Makes a click on the Button on this object call PlayTest on the shared SoundManager.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class SoundTestBtn : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            MoreMountains.Tools.Singleton<SoundManager>.Instance.PlayTest();
        });
    }
}
