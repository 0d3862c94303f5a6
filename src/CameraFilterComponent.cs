/*
 * Drives a full-screen tint. DoEffect uses the Type value as an index into Offsets, shows the
 * object and starts a coroutine. The coroutine ramps the material's _Color alpha up to MaxAlpha,
 * holds it, ramps it back to zero and then hides the object. isDirty marks a running effect, so
 * while one runs only FEVER may start another, and overlapping coroutines all write the same
 * material.
 */
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFilterComponent : Singleton<CameraFilterComponent>
{
    #region Variables

    protected Material material;

    public EffectOffset[] Offsets;

    protected Color currentColor;
    protected bool isDirty;

    protected int colorID;

    private GameObject ownObject;

    #endregion

    protected override void Awake()
    {
        base.Awake();

        ownObject = gameObject;
        // Renderer.material gives this renderer its own material instance, so the color writes
        // below do not change the shared asset.
        material = GetComponent<MeshRenderer>().material;
        colorID = Shader.PropertyToID("_Color");
        currentColor = material.GetColor(colorID);

        // Starts hidden, so DoEffect must activate the object before it starts the coroutine,
        // because coroutines cannot run on an inactive object.
        ownObject.SetActive(false);
    }

    public virtual void DoEffect(Type type)
    {
        if (isDirty && type != Type.FEVER)
            return;

        if (!ownObject.activeSelf)
        {
            ownObject.SetActive(true);
        }

        StartCoroutine(ScreenEffect((int)type));
    }

    private IEnumerator ScreenEffect(int offsetType)
    {
        isDirty = true;

        // Offsets is indexed by enum order, so it needs at least three entries: FEVER at 0,
        // CORRECT at 1 and WRONG at 2.
        EffectOffset offset = Offsets[offsetType];

        float t = 0f;
        while (t < offset.IncreaseTime)
        {
            float alpha = Mathf.Lerp(0f, offset.MaxAlpha, t / offset.IncreaseTime);

            Color color = offset.TargetColor;
            color.a = alpha;

            material.SetColor(colorID, color);

            yield return null;
            t += Time.deltaTime;
        }

        if (offset.FixedTime > 0f)
        {
            yield return new WaitForSeconds(offset.FixedTime);
        }

        t = 0f;
        while (t < offset.DecreaseTime)
        {
            float alpha = Mathf.Lerp(offset.MaxAlpha, 0f, t / offset.DecreaseTime);

            Color color = offset.TargetColor;
            color.a = alpha;

            material.SetColor(colorID, color);

            yield return null;
            t += Time.deltaTime;
        }

        isDirty = false;

        if (ownObject != null)
        {
            ownObject.SetActive(false);
        }
    }

    #region Class

    public enum Type { FEVER, CORRECT, WRONG }

    [System.Serializable]
    public struct EffectOffset
    {
        public Color TargetColor;

        [Range(0, 1f)]
        public float MaxAlpha;

        public float IncreaseTime;
        public float FixedTime;
        public float DecreaseTime;
    }

    #endregion
}
