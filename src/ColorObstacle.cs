/*
 * Colored obstacle piece that passes player contact on to an IEventPlay owner and shows its color
 * through the theme's obstacle material. That material is looked up in
 * ThemeManager.runtimeColorSets by colorSet.id and applied in tutorial Awake, in Init and on
 * respawn. The correct effect turns the piece white at full ambient power and hides it after a
 * short delay.
 */
using MoreMountains.InfiniteRunnerEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(MeshRenderer))]
public class ColorObstacle : ResetableGameObject
{

    public ColorSet colorSet;

    private string targetTag;

    private IEventPlay triggerEvent;

    private GameObject _gameObject;

    protected MeshRenderer renderer;

    public RuntimeColorset runtimeColorSet;

    protected override void Awake()
    {
        base.Awake();
        _gameObject = gameObject;
        renderer = GetComponent<MeshRenderer>();
        // Outside the tutorial, the color is applied later by Init or OnRespawn.
        if (LevelManager.Instance.IsTutorial)
        {
            RuntimeColorset runtimeColorSet = ThemeManager.Instance.runtimeColorSets[colorSet.id];
            SetObstacleColor(runtimeColorSet.ObsMaterial);
        }
    }

    public void Init(RuntimeColorset colorSet, IEventPlay triggerEvent, string targetTag)
    {
        runtimeColorSet = colorSet;
        this.targetTag = targetTag;
        this.triggerEvent = triggerEvent;
        SetObstacleColor(colorSet.ObsMaterial);
    }

    public virtual void SetObstacleColor(Material material)
    {
        // The renderer is fetched here as well, because a parent can call Init before this
        // component's Awake has run, for example on an inactive child.
        if (renderer == null)
        {
            renderer = GetComponent<MeshRenderer>();
        }
        if (renderer != null)
        {
            // Assigns sharedMaterial, so every obstacle of the same colorSet shares one theme
            // material.
            renderer.sharedMaterial = ThemeManager.Instance.runtimeColorSets[colorSet.id].ObsMaterial;
        }
    }

    public void Init(IEventPlay triggerEvent, string targetTag)
    {
        this.targetTag = targetTag;
        this.triggerEvent = triggerEvent;
        SetObstacleColor(colorSet.ObsMaterial);
    }

    public void CorrectEffect()
    {
        StartCoroutine(DisappearDirectly(0.1f));
    }

    IEnumerator DisappearDirectly(float duration)
    {
        // Renderer.material creates a per-object instance, so whitening this piece leaves other
        // obstacles that use the shared material unchanged.
        var renderer = this.renderer;
        Material myMaterial = renderer.material;


        myMaterial.SetColor(GlobalShaderProps.AmbientColor, Color.white);
        myMaterial.SetFloat(GlobalShaderProps.AmbientPower, 1f);
        yield return new WaitForSeconds(duration);
        _gameObject.SetActive(false);
    }
    /// <summary>
    /// Gradual variant: lerps ambient power from its current value to 1 over duration, sets it to
    /// exactly 1, then hides the object.
    /// </summary>
    IEnumerator<UnityEngine.Object> CoDisappear(float duration)
    {
        var renderer = this.renderer;
        Material myMaterial = renderer.material;
        
        int ambientColorId = Shader.PropertyToID("_AmbientColor");
        int ambientPowerId = Shader.PropertyToID("_AmbientPower");

        Color ambientAddColor = Color.white;
        float targetAmbientPower = 1f;

        Color ambientColor = myMaterial.GetColor(ambientColorId);
        float currentAmbientPower = myMaterial.GetFloat(ambientPowerId);


        myMaterial.SetColor(ambientColorId, ambientAddColor);

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            float t2 = t / duration;

            float a = Mathf.Lerp(currentAmbientPower, targetAmbientPower, t2);

            myMaterial.SetFloat(ambientPowerId, a);

            yield return null;
        }
        myMaterial.SetFloat(ambientPowerId, targetAmbientPower);
        _gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Without Init, the first contact sets the tag to Player and uses the nearest IEventPlay
        // found up the hierarchy, starting with this object.
        if (targetTag == null)
        {
            targetTag = "Player";
            triggerEvent = GetComponentInParent<IEventPlay>();
        }
        if (other.CompareTag(targetTag))
        {
            triggerEvent.OnAreaDetected(other.gameObject, _gameObject);
        }
    }

    #region Object Pooling
    public override void OnRespawn()
    {
        base.OnRespawn();
        // Without a colorSet, no color is applied and only a log message is written.
        if (colorSet)
        {
            RuntimeColorset runtimeColorSet = ThemeManager.Instance.runtimeColorSets[colorSet.id];
            SetObstacleColor(runtimeColorSet.ObsMaterial);
        }
        else
        {
            Debug.Log("Colorset is null");
        }
    }
    #endregion
}
