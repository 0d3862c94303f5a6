/*
 * Bends the world through global shader vectors driven by how far the player has travelled in z
 * since Start. Each frame Update measures the player's z offset from originZ. CurveFromPlayerDelta
 * then interpolates x and y between two consecutive entries of the theme's MapCurves. The result
 * is pushed as BendAmount, with the player position as BendOrigin. Quitting or destroying the
 * component zeroes BendAmount so the global does not keep the last bend.
 */
using System;
using System.Linq;
using garvirel;
using MoreMountains.Tools;
using UnityEngine;

public class CurveShaderComponent : MonoBehaviour
{
    [HideInInspector]
    public float x = 0f;
    [HideInInspector]
    public float y = 0f;

    public float CurvePerZ = 80f;
    private int currCurveIdx = 0;
    
    private Vector2 bendAmount = Vector2.zero;

    private void OnApplicationQuit()
    {
        x = 0;
        y = 0;
        bendAmount.x = x;
        bendAmount.y = y;
        Shader.SetGlobalVector(GlobalShaderProps.BendAmount, bendAmount);
    }

    private void OnDestroy()
    {
        bendAmount.x = 0f;
        bendAmount.y = 0f;
        Shader.SetGlobalVector(GlobalShaderProps.BendAmount, bendAmount);
    }

    private Transform CurrentPlayerTransform()
    {
        var currentPlayers = MoreMountains.InfiniteRunnerEngine.LevelManager.Instance.CurrentPlayableCharacters;
        if (currentPlayers == null || currentPlayers.Count < 1) return null;

        return currentPlayers[0].transform;
    }
    
    private Vector2[] MapCurves;
    float originZ = 0;
    int curveCount = 0;
    void Start()
    {
        MapCurves = ThemeManager.Instance.theme.MapCurves;
        curveCount = MapCurves.Length;

        // Captures the player's starting z as the origin for segment indexing; 0 when no player
        // exists yet.
        originZ = CurrentPlayerTransform() == null ? 0 : CurrentPlayerTransform().position.z;
    }

    void Update()
    {
        var playerTrans = CurrentPlayerTransform();
        if (playerTrans == null) return;

        var playerPos = playerTrans.position;
        
        CurveFromPlayerDelta(playerPos);

        bendAmount.x = x;
        bendAmount.y = y;
        Shader.SetGlobalVector(GlobalShaderProps.BendAmount, bendAmount );
        Shader.SetGlobalVector(GlobalShaderProps.BendOrigin, playerTrans.position );
    }

    void CurveFromPlayerDelta(Vector3 playerPos)
    {
        var deltaZ = playerPos.z - originZ;
        if (Mathf.Approximately(deltaZ, 0)) return;

        // Each CurvePerZ units of travel is one segment: with CurvePerZ 80 and deltaZ 200 the
        // index is 2 and 40 units are elapsed, and with three curves A is MapCurves[2] while B
        // wraps to MapCurves[0].
        currCurveIdx = (int) (deltaZ / CurvePerZ);
        var elaspedDeltaZ = deltaZ % CurvePerZ;

        Vector2 A = MapCurves[currCurveIdx % curveCount];
        Vector2 B = MapCurves[(currCurveIdx + 1) % curveCount];

        // A == B 일때
        if (Mathf.Approximately(A.x, B.x) && Mathf.Approximately(A.y, B.y))
        {
            return;
        }

        var ratio = Ease.EaseInOutCubic(elaspedDeltaZ, CurvePerZ);

        // 증가일 때
        if (A.x < B.x)
        {
            var deltaX = B.x - A.x;
            x = A.x + (ratio * deltaX);
        }
        else
        {
            var deltaX = A.x - B.x;
            x = A.x - (ratio * deltaX);
        }

        if (A.y < B.y)
        {
            var deltaY = B.y - A.y;
            y = A.y + (ratio * deltaY);
        }
        else
        {
            var deltaY = A.y - B.y;
            y = A.y - (ratio * deltaY);
        }
    }
}
