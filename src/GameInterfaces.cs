using UnityEngine;

// Interfaces of the game's global namespace.

/// <summary>A panel that can be entered and left.</summary>
public interface IBasePanel
{
    void Enter();
    void Exit();
}

/// <summary>
/// An obstacle or event object whose area the player enters, stays in and leaves; found by Trigger
/// and ChildTriggerComponent in their parents.
/// </summary>
public interface IEventPlay
{
    void OnAreaDetected(GameObject target, GameObject myObject);
    void OnAreaStay(GameObject target, GameObject myObject);
    void OnAreaExit(GameObject target);
}

/// <summary>Told by the minigame notes (Node2) when a note reaches, leaves or misses its target.</summary>
public interface INodeDetector
{
    void TargetEnter(int index);
    void TargetExit(int index);
    void DeadZoneEnter(int index);
}

/// <summary>A level object that LevelManager resets when it respawns or unspawns the map.</summary>
public interface IResetable
{
    void OnRespawn();
    void OnUnspawn();
}

/// <summary>A data table filled from its JSON text.</summary>
public interface ITable
{
    void parse(string jsonStr);
}
