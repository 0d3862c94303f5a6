/*
 * Singleton that turns the ThemeAsset into run-time state. It builds color sets that can be
 * shuffled, shared copies of the theme materials, and a list of materials whose FogColor follows
 * the current theme. Awake builds all of this and Start applies rail and camera filter settings.
 * Gameplay then shuffles or picks colors, maps ids, and calls ChangeFogColor to lerp the skybox
 * and every listed material. A static cache keyed by material name makes sure each source material
 * is copied once and shared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiveVex.Pool;
using MiveVex.UI;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;


[RequireComponent(typeof(GlobalShaderProps))]
public class ThemeManager : Singleton<ThemeManager>
{


	public ThemeAsset theme;
	
	[HideInInspector, Space(10)] public RuntimeColorset[] runtimeColorSets;
	[HideInInspector] public ColorSet[] originalSets;
	[HideInInspector] public RuntimeColorset runtimeFeverColor;
	[HideInInspector] public float ArtifactPercent;

	private Material runtimeSkyMat;
	private GradientSet[] gradientFogs;
	private Color[] shaderColorFogs;
	private Material[] runtimeItemMats;
	private Material[] runtimeEnvMats;
	[HideInInspector] public Material runtimeChangableEnvMat;
	private Material runtimeRailMat;
	private Material runtimeRailMat2;
	private Material themeRailMat;
	private Material themeRailMat2;
	private Material superJumpPlateMat;
	private int colorLength;
	private Color cameraFilter1;
	private Color cameraFilter2;
	private Transform cameraTransform;
	private List<Material> fogColorMaterialList;
	private GameObject themeParticle;


		#region material cache


		/// <summary>
		/// The cache is static, so it is shared across instances and survives until OnDestroy
		/// clears it.
		/// </summary>
		private static Dictionary<string, Material> _matCache;

		private static Dictionary<string, Material> matCache
		{
			get
			{
				if (_matCache == null)
				{
					_matCache = new Dictionary<string, Material>();
				}

				return _matCache;
			}
			set
			{
				_matCache = value;
			}
		}

		private static readonly StringBuilder strBuilder = new StringBuilder();
		
		/// <summary>
		/// Returns one shared copy per source name, so edits through it leave the asset untouched.
		/// For a material named Rail with three entries already cached, the copy is named "Rail
		/// cached 3". A material whose name already contains "cached" is returned as is, so a copy
		/// is never copied again. Two different materials with the same name share a single copy.
		/// </summary>
		public static Material RuntimeMaterialCache(Material mat)
		{
			if (mat == null)
			{
				Debug.Log("RuntimeMaterialCache Param null");
				return null;
			}
			Material cached = null;
			if(mat.name.Contains("cached"))
			{
				return mat;
			}
			if (!matCache.TryGetValue(mat.name, out cached))
			{
				cached = new Material(mat);
				
				strBuilder.AppendFormat("{0} cached {1}", mat.name, matCache.Count);
				cached.name = strBuilder.ToString();
				matCache.Add(mat.name, cached);
				// Clearing the shared builder stops the next copy's name from starting with this
				// one.
				strBuilder.Remove(0, strBuilder.Length);
			}

			return cached;
			
		}



		/// <summary>
		/// The lookup uses the source material's name, not the copy's "cached" name, and returns
		/// null when that name is absent.
		/// </summary>
		public static Material FindCache(string name)
		{
			Material cached = null;
			matCache.TryGetValue(name, out cached);
			return cached;
		}

		private void OnDestroy()
		{
			// Clearing the static cache makes a later manager build fresh copies.
			matCache.Clear();
		}
		
		#endregion
		
		
		private RuntimeColorset currCharacterColorSet;
	protected override void Awake()
	{
		base.Awake();
		cameraTransform = Camera.main.transform;
		originalSets = theme.ThemeColors;
		colorLength = originalSets.Length;
		runtimeColorSets = new RuntimeColorset[colorLength];
		for (int i = 0; i < colorLength; i++)
		{
			// Each wrapper is built from the source set at the same index; ShuffleColorSet
			// reorders this array later.
			runtimeColorSets[i] = new RuntimeColorset(originalSets[i]);
		}
		ArtifactPercent = theme.itemAsset.ArtifactPercent;

		runtimeFeverColor = new RuntimeColorset(theme.FeverColor);
		runtimeSkyMat = RuntimeMaterialCache(theme.SkyboxMaterial);
		runtimeRailMat = RuntimeMaterialCache(theme.RailMaterial);	
		runtimeRailMat2 = RuntimeMaterialCache(theme.RailMaterial2);
		// The theme rail materials are kept uncopied because ApplyTheme only reads from them.
		themeRailMat = theme.ThemeRailMaterial;
		themeRailMat2 = theme.ThemeRailMaterial2;
		superJumpPlateMat = RuntimeMaterialCache(theme.SuperJumpMaterial);

		var itemMatLen = theme.ItemMaterials.Length;
		runtimeItemMats = new Material[itemMatLen];
		for (int i = 0; i < itemMatLen; i++)
		{
			runtimeItemMats[i] = RuntimeMaterialCache(theme.ItemMaterials[i]);
		}

		var envMatLen = theme.EnvMaterial.Length;
		runtimeEnvMats = new Material[envMatLen];
		for (int i = 0; i < envMatLen; i++)
		{
			runtimeEnvMats[i] = RuntimeMaterialCache(theme.EnvMaterial[i]);
		}
		runtimeChangableEnvMat = RuntimeMaterialCache(theme.ChangableEnvMaterial);
		gradientFogs = theme.BackgroundGradients;
		shaderColorFogs = theme.ShaderFogColors;
		cameraFilter1 = theme.CameraSpriteFilter1;
		cameraFilter2 = theme.CameraSpriteFilter2;
		
		// ChangeFogColor lerps FogColor on every material in this list. The rail, item,
		// environment and jump materials here are cached copies, so those assets stay unchanged.
		fogColorMaterialList = new List<Material>();
			if (runtimeColorSets != null)
			{
				foreach (var item in runtimeColorSets)
				{
					fogColorMaterialList.Add(item.ObsMaterial);
				}
			}
			if (runtimeRailMat)
			{
				fogColorMaterialList.Add(runtimeRailMat);
			}

			if (runtimeRailMat2)
			{
				fogColorMaterialList.Add(runtimeRailMat2);
			}
			
			if (runtimeItemMats != null)
			{
				foreach (var mat in runtimeItemMats)
				{
					fogColorMaterialList.Add(mat);
				}
			}

			if (runtimeEnvMats != null)
			{
				foreach (var mat in runtimeEnvMats)
				{
					fogColorMaterialList.Add(mat);
				}
			}

			if (runtimeChangableEnvMat)
			{
				fogColorMaterialList.Add(runtimeChangableEnvMat);
			}

			if (superJumpPlateMat)
			{
				fogColorMaterialList.Add(superJumpPlateMat);
			}
			
			if (theme.ThemeParticlePrefab)
			{
				// Parenting the particle to the camera makes it follow the view.
				themeParticle = Instantiate(theme.ThemeParticlePrefab, cameraTransform);
			}
		
		
	}
	 /// <summary>
	 /// Lets other code register extra fog materials. Duplicates are not checked, so a material
	 /// added twice is lerped twice.
	 /// </summary>
	 public void AddColorFogList(Material[] materials)
        {
        	foreach (var mat in materials)
        	{
        		fogColorMaterialList.Add(mat);
        	}
        }

	 public void AddColorFogList(Material material)
        {
        	fogColorMaterialList.Add(material);
        }

	protected virtual void Start()
	{
		ApplyTheme();

	}

	public void ApplyTheme()
	{
		// This copies texture, rim color and rim power onto the first runtime rail, but only rim
		// color onto the second.
		GlobalShaderProps.CopyTex(GlobalShaderProps.MainTex, themeRailMat, runtimeRailMat);
		GlobalShaderProps.CopyColors(GlobalShaderProps.RimColorSet, themeRailMat, runtimeRailMat);
		GlobalShaderProps.CopyFloat(GlobalShaderProps.RimPower, themeRailMat, runtimeRailMat);

		GlobalShaderProps.CopyColors(GlobalShaderProps.RimColorSet, themeRailMat2, runtimeRailMat2);

		//Camera Filter Change
		var cameraFilterRenderer = Camera.main.transform.Find("Circle Effect Filter");
		if (cameraFilterRenderer != null)
		{
			SpriteRenderer[] filters = cameraFilterRenderer.GetComponentsInChildren<SpriteRenderer>();
			// Colors are set only when exactly two sprite renderers are found, taken in hierarchy
			// order.
			if (filters != null && filters.Length == 2)
			{
				filters[0].color = cameraFilter1;
				filters[1].color = cameraFilter2;
			}
		}
	}
	

	/// <summary>
	/// Swaps each slot with a random slot from 0 to colorLength-1, since the int form of
	/// Random.Range excludes its upper bound. For example, [A,B,C] with rolls 2, 0, 2 becomes
	/// [C,B,A], then [B,C,A], then stays [B,C,A].
	/// </summary>
	public void ShuffleColorSet()
	{
		for (int i = 0; i < colorLength; i++)
		{
			int rand = Random.Range(0, colorLength);
			RuntimeColorset temp = runtimeColorSets[i];
			runtimeColorSets[i] = runtimeColorSets[rand];
			runtimeColorSets[rand] = temp;
		}
	}

	/// <summary>
	/// Finds the slot now holding the set whose id is originId, returning -1 if none matches.
	/// </summary>
	public int FindShuffledId(int originId)
	{
		for (int i = 0; i < colorLength; i++)
		{
			if (runtimeColorSets[i].id == originId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// This is the reverse mapping, from slot to id; an oldId outside 0 to colorLength-1 throws.
	/// </summary>
	public int GetShuffledId(int oldId)
	{
		return runtimeColorSets[oldId].id;
	}

	public void UpdateCharacterColor(RuntimeColorset colorset)
	{
		currCharacterColorSet = colorset;
	}
	
	public Color GetCurrentCharacterColor()
	{
		return currCharacterColorSet.color;
	}

	public void ChangeFogColor(int nextID)
	{
		// nextID indexes both gradientFogs and shaderColorFogs. The gradient's first two color
		// keys become the skybox's top and bottom colors.
		var gradientFog = gradientFogs[nextID];

		// Both lerps use this fixed 0.2 s rather than theme.ChangeDuration.
		var durationTime = 0.2f;

		GraphicUtils.LerpMultiColor(new[]
		{
			GlobalShaderProps.TopColor,
			GlobalShaderProps.BottomColor
		}, new[]
		{
			gradientFog.gradient.colorKeys[0].color,
			gradientFog.gradient.colorKeys[1].color
		}, durationTime, this, runtimeSkyMat);

		GraphicUtils.LerpColor(GlobalShaderProps.FogColor, shaderColorFogs[nextID], durationTime, this,
			fogColorMaterialList.ToArray());
	}

	 public RuntimeColorset RandomColor()
	{
		// Picks a slot uniformly from the current order, so shuffling does not change the odds.
		return runtimeColorSets[Random.Range(0, colorLength)];
	}



}
