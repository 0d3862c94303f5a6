/*
 * A LevelObject that destroys _object when a Player-tagged collider enters its trigger;
 * ManualUpdate does nothing.
 */
using UnityEngine;
using MiveVex;
public class SnowCoin : LevelObject
{
    protected override void Awake()
    {
        base.Awake();
    }
    public override void ManualUpdate()
    {
        
    }
    private void OnTriggerEnter(Collider coll)
    {
        if(coll.tag == "Player")
        {
            Destroy(_object);
        }
    }
}
