/*
 * Singleton that shows or hides the loading screen by toggling its own GameObject, cached during
 * Awake.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

public class LoadingScreen : Singleton<LoadingScreen>
{
    GameObject ownObject;

    protected override void Awake()
    {
        base.Awake();
        ownObject = gameObject;
    }

    public void Show()
    {
        ownObject.SetActive(true);
    }

    public void Hide()
    {
        ownObject.SetActive(false);
    }
}
