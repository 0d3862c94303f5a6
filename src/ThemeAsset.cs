/*
 * Defines two data-only ScriptableObject assets. The first holds a theme's colors, skybox
 * gradients, fog colors, materials, camera filter colors, a particle prefab, decoration prefab
 * lists by difficulty and map curve values. The second holds item prefabs and spawn percentages.
 * ThemeManager reads the theme asset in Awake, and it pairs gradients and fog colors by the same
 * index.
 */
using System;
using System.Collections.Generic;
using MiveVex.Pool;
using UnityEngine;
using MoreMountains.Tools;


[CreateAssetMenu(menuName = "MiveVex/Theme Asset")]
public class ThemeAsset : ScriptableObject
{
    [Header("Theme Colors (Obstacles)")]
    public ColorSet[] ThemeColors;
	
    [Header("Fever Colors")]
    public ColorSet FeverColor;

    /// <summary>
    /// Range limits the inspector value to between 0 and 2 seconds.
    /// </summary>
    [Header("Background Change Duration (Main Camera)")]
    [Range(0f,2f)]
    public float ChangeDuration = 0f;
    
    [Header("Skybox Gradient")]
    public GradientSet[] BackgroundGradients;

	[Header("Material Skybox")]
	public Material SkyboxMaterial;

	[Header("Shader FogColor")]
	public Color[] ShaderFogColors;

	[Header("Rail Materials")]
	public Material RailMaterial;
	public Material RailMaterial2;
	public Material ThemeRailMaterial;
	public Material ThemeRailMaterial2;


	[Header("Superjump Plate")]
	public Material SuperJumpMaterial;

	[Header("Environment Materials")]
	public Material[] EnvMaterial;

	[Header("Color Changable Environment Materials")]
	public Material ChangableEnvMaterial;

	[Space(10)]
	public Color CameraSpriteFilter1;
	public Color CameraSpriteFilter2;
	
	[Header("Theme Specific Particles")]
	public GameObject ThemeParticlePrefab;
	
	[Header("Materials for Apply FogColor (Items)")]
	public Material[] ItemMaterials;

	[Header("Easy Prefab List")]
	public List<SRunDecoObject> EasyDecoPrefabList;

	[Header("Normal Prefab List")]
	public List<SRunDecoObject> NormalDecoPrefabList;

	[Header("Hard Prefab List")]
	public List<SRunDecoObject> HardDecoPrefabList;
	
	[Header("Item List Asset")]
	public ThemeAssetItem itemAsset;

	[Header("Map Curve Values")]
	public Vector2[] MapCurves = {
		new Vector2(-30f, 10f), new Vector2(20f , 5f), new Vector2(-40f, -5f), new Vector2(10f, -30f), new Vector2(30f, -10f), };
}


[CreateAssetMenu(menuName = "Theme Asset Item")]
public class ThemeAssetItem : ScriptableObject
{
	public GameObject ArtifactPrefab;
	public GameObject MagnetPrefab;
	public GameObject HeartPrefab;
	public GameObject FlyPrefab;
	public GameObject AdBox5MinPrefab;
	public GameObject AdBox30MinPrefab;
	public GameObject AdBox120MinPrefab;
	public GameObject AdBox360MinPrefab;
	public GameObject RocketPrefab;


	[Header("Artifact Item Percent (0.15/1) => on editor. real value wiil be loaded on server in public build")]
	public float ArtifactPercent = 0.15f;

	[Header("Magnet Item Percent (0.15/1) => on editor. real value wiil be loaded on server in public build")]
	public float MagnetPercent = 0.15f;

	[Header("Heart Item Percent (0.13/1) => on editor. real value wiil be loaded on server in public build")]
	public float HeartPercent = 0.13f;

	[Header("Fly Item Percent (0.12/1) => on editor. real value wiil be loaded on server in public build")]
	public float FlyPercent = 0.12f;
	
	[Header("Camera Item Percent (0.10/1)")]
	public float AdBoxPercent = 0.1f;

	[Header("Rocket Item Percent (0.12/1) => on editor. real value wiil be loaded on server in public build")]
	public float RocketPercent = 0.12f;
}
