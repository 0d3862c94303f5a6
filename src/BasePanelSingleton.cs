/*
 * Singleton panel whose Enter and Exit do nothing; Awake defers to the Singleton base.
 */
using MoreMountains.Tools;
using UnityEngine;

public class BasePanelSingleton : Singleton<BasePanelSingleton>,IBasePanel
{
    public void Enter()
    {
    }

    public void Exit()
    {
    }

    protected override void Awake()
    {
        base.Awake();

    }
}
