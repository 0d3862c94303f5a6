/*
 * Swings TargetTransform about z between StartAngle and -StartAngle, one full back-and-forth per
 * Cycle seconds. The first half of each cycle moves from StartAngle toward -StartAngle and the
 * second half back, each eased by Ease.EaseInOutCubic over halfCycle.
 */
using System;
using System.ComponentModel.Design;
using garvirel;
using UnityEngine;

public class PendulumComponent : ResetableGameObject
{
    [Range(-180, 180)]
    public float StartAngle = 90f;
    [Range(0f, 20f)]
    public float Cycle = 2f;
    private float currentAngle = 0;
    private float elaspedTime = 0;

    public Transform TargetTransform = null;

    // Start is called before the first frame update
    void Start()
    {
        currentAngle = StartAngle;
        TargetTransform.eulerAngles = new Vector3(0,0,currentAngle);
    }

    // Update is called once per frame
    void Update()
    {
        elaspedTime += Time.deltaTime;
        var halfCycle = Cycle * 0.5f;
        var doubleAngle = StartAngle*2f;
        if (elaspedTime >= Cycle)
        {
            // Resetting to 0 drops any time past Cycle.
            elaspedTime = 0;
        }

        float elaspedAngle = 0f;
        if (elaspedTime < halfCycle)
        {
            var cycleRatio = Ease.EaseInOutCubic(elaspedTime, halfCycle);
            // With StartAngle 90 and an eased ratio of 0.5, the angle is 90 − 180 × 0.5 = 0.
            elaspedAngle = StartAngle - (doubleAngle * cycleRatio);
        }
        else
        {
            var cycleRatio = Ease.EaseInOutCubic(elaspedTime-halfCycle, halfCycle);
            elaspedAngle = -StartAngle + (doubleAngle * cycleRatio);
        }
        currentAngle = elaspedAngle;
        TargetTransform.eulerAngles = new Vector3(0,0,currentAngle);
    }
}
