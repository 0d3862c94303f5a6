/*
 * Gives an obstacle the theme's runtime material for its ColorSet and resolves player contact.
 * Awake and OnRespawn both collect the child mesh renderers again and rerun InitColor, so a
 * respawned obstacle picks up the current obstacle material. On a trigger from an object carrying
 * ColorPlayerComp, the obstacle flashes white, deactivates after 0.1 seconds, and passes its
 * ColorSet to the player, which decides whether the hit is correct.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* 장애물 색상을 결정합니다.
 */
public class NewObstacle : ResetableGameObject
{
	public ColorSet colorSet;

	MeshRenderer[] renderers;
	protected override void Awake()
	{
		base.Awake();
		renderers = GetComponentsInChildren<MeshRenderer>();
		InitColor();
	}

    public override void OnRespawn()
	{
		base.OnRespawn();
		renderers = GetComponentsInChildren<MeshRenderer>();
		InitColor();
	}

	/// <summary>
	/// Only colliders whose own GameObject has ColorPlayerComp count. The disappear coroutine
	/// starts before the player resolves the hit.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		var playerComp = other.gameObject.GetComponent<ColorPlayerComp>();
		if (playerComp == null) return;

		if(playerComp.IsSameColorSet(colorSet))
		{
			StartCoroutine(DisappearDirectly(0.1f));
		}
		else
		{
			StartCoroutine(DisappearDirectly(0.1f));
		}
		playerComp.OnTriggerObstacle(colorSet);
	}

	IEnumerator DisappearDirectly(float duration)
	{
		foreach (var item in renderers)
		{
			// Renderer.material gives this renderer its own material copy, so the white flash
			// stays on this obstacle.
			var mat = item.material;
			mat.SetColor(GlobalShaderProps.AmbientColor, Color.white);
			mat.SetFloat(GlobalShaderProps.AmbientPower, 1);
		}
		yield return new WaitForSeconds(duration);
		gameObject.SetActive(false);
	}

	void InitColor()
	{
		foreach (var item in renderers)
		{
			Material[] sharedMaterials = item.sharedMaterials;
			Material[] newMaterials = new Material[sharedMaterials.Length];
			for(int i = 0; i < sharedMaterials.Length; i++)
			{
				Material originalMaterial = sharedMaterials[i];
				// Strips the suffix that instanced copies carry, so a copy made by the flash still
				// matches by name.
				string sharedMaterialName = originalMaterial.name.Replace(" (Instance)", "");

				// Materials named after the four base colours, and the theme's obstacle material or a
				// hit-flashed copy of it, are swapped for the theme's obstacle material; a renamed
				// material keeps its original look.
				if (sharedMaterialName.Equals("blue")
					|| sharedMaterialName.Equals("red")
					|| sharedMaterialName.Equals("violet")
					|| sharedMaterialName.Equals("yellow")
					|| sharedMaterialName.Equals(ThemeManager.Instance.runtimeColorSets[colorSet.id].ObsMaterial.name))
				{
					// runtimeColorSets is indexed here by the raw colorSet.id.
					Material obsMaterial = ThemeManager.Instance.runtimeColorSets[colorSet.id].ObsMaterial;
					newMaterials[i] = obsMaterial;
				}
				else
				{
					newMaterials[i] = originalMaterial;
				}
			}
			item.sharedMaterials = newMaterials;
		}
	}

}
