/*
 * Groups colored obstacle pieces under one trigger. Awake collects the child ColorObstacle and
 * BreakablePieceComponent parts, and Init makes this object each obstacle's event target. The
 * first player contact compares colors. A match plays each obstacle's correct effect, and a
 * mismatch breaks every piece outward from the player. Either way the player is told, and isDirty
 * blocks further contacts until OnRespawn runs Init again.
 */
using UnityEngine;

public class ColorBreakParent : ResetableGameObject, IEventPlay
{

    public string targetTag;

    public float breakForce;

    public Vector3 breakOffset;

    public float breakRadius;

    public float lifeTime = 3f;

    BreakablePieceComponent[] breaks;

    private ColorObstacle[] _triggers;

    private int onlyGroundLayer;

    private bool isDirty = false;

    RepetitiveObj rto;

    ColorObstacle[] obstacles;
    DentedPixel.LTEditor.LeanTweenVisual ltv;


    protected override void Awake()
    {
        base.Awake();
        // GetComponentsInChildren returns an empty array rather than null when nothing matches, so
        // the guard below passes in that case.
        obstacles = GetComponentsInChildren<ColorObstacle>(true);
        breaks = GetComponentsInChildren<BreakablePieceComponent>(true);
        ltv = GetComponent<DentedPixel.LTEditor.LeanTweenVisual>();
        if (obstacles == null || breaks == null)
        {
            return;
        }
        onlyGroundLayer = LayerMask.NameToLayer("OnlyGround");
        rto = GetComponentInParent<RepetitiveObj>();
        Init();
    }

    void Init()
    {
        isDirty = false;
        for (int i = 0; i < obstacles.Length; i++)
        {
            obstacles[i].Init(this, targetTag);
        }
    }

    #region ISetEventPlay

    public void OnAreaDetected(GameObject targetObject, GameObject myObject)
    {
        if (!isDirty)
        {
            if (ltv != null)
            {
                // With a LeanTweenVisual attached, any tween on this object is cancelled, so the
                // obstacle stops moving at contact.
                LeanTween.cancel(gameObject);
            }
            if (rto != null)
            {
                rto.onTrigger = false;
            }
            ColorPlayerComp component = targetObject.GetComponent<ColorPlayerComp>();
            if (component == null)
            {
                // The collider may sit on a child of the player, so the lookup falls back to the
                // parents.
                component = targetObject.GetComponentInParent<ColorPlayerComp>();
            }

            ColorSet colorSet = myObject.GetComponent<ColorObstacle>().colorSet;
            if (component.IsSameColorSet(colorSet))
            {
                for (int i = 0; i < obstacles.Length; i++)
                {
                    obstacles[i].CorrectEffect();
                }
            }
            else
            {
                for (int i = 0; i < breaks.Length; i++)
                {
                    // Every piece gets the same force, radius and lifeTime, with the explosion
                    // centred at the player's position plus breakOffset.
                    breaks[i].Break(breakForce, targetObject.transform.position + breakOffset, breakRadius, lifeTime);
                }
            }
            component.OnTriggerObstacle(colorSet);
            isDirty = true;
        }
    }

    public void OnAreaExit(GameObject targetObject)
    {
        // ignore
    }
    #endregion

    #region Object Pooling
    public override void OnRespawn()
    {
        if (obstacles == null || breaks == null)
        {
            return;
        }
        // Clearing isDirty here lets a reused object react to the player again.
        Init();
        base.OnRespawn();
    }
    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
        // ignore
    }
    #endregion
}
