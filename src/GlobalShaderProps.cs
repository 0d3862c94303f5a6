/*
 * Caches shader property IDs in static fields when this singleton wakes, and offers static helpers
 * that copy or read textures, floats and colors between materials by those IDs. Each field stays 0
 * until Awake has run, so callers need the singleton's Awake to come first. RimColorSet bundles
 * the three face colors and the rim color, so that CopyColors and GetColors can handle them
 * together.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class GlobalShaderProps : Singleton<GlobalShaderProps> {
  //main
  public static int MainTex;

  //color
  public static int OneColor;
  public static int FrontColor;
  public static int TopColor;
  public static int RightColor;

  //rim
  public static int RimColor;
  public static int RimPower;

  //ambient
  public static int AmbientColor;
  public static int AmbientPower;

  //fog
  public static int FogColor;
  public static int FogYStartPos;
  public static int FogYOffset;

  //bottom
  public static int BottomColor;

  //gradient
  public static int Ratio;

  //bend
  public static int BendAmount;
  public static int BendOrigin;

  //lightmultiple
  public static int TintColor;
  public static int Brightness;

  /// <summary>
  /// Holds the front, top, right and rim color IDs in that order.
  /// </summary>
  public static int[] RimColorSet;

  protected override void Awake() {
    base.Awake();

    MainTex = Shader.PropertyToID("_MainTex");
    OneColor = Shader.PropertyToID("_Color");
    FrontColor = Shader.PropertyToID("_FrontColor");
    TopColor = Shader.PropertyToID("_TopColor");
    RightColor = Shader.PropertyToID("_RightColor");
    RimColor = Shader.PropertyToID("_RimColor");
    RimPower = Shader.PropertyToID("_RimPower");
    AmbientColor = Shader.PropertyToID("_AmbientColor");
    AmbientPower = Shader.PropertyToID("_AmbientPower");
    FogColor = Shader.PropertyToID("_FogColor");
    FogYStartPos = Shader.PropertyToID("_FogYStartPos");
    FogYOffset = Shader.PropertyToID("_FogYOffset");
    BottomColor = Shader.PropertyToID("_BottomColor");
    Ratio = Shader.PropertyToID("_Ratio");
    BendAmount = Shader.PropertyToID("_BendAmount");
    BendOrigin = Shader.PropertyToID("_BendOrigin");
    TintColor = Shader.PropertyToID("_TintColor");
    Brightness = Shader.PropertyToID("_Brightness");

    // This is built after the IDs are assigned; building it earlier would capture zeros.
    RimColorSet = new int[] { FrontColor, TopColor, RightColor, RimColor };
  }

  /// <summary>
  /// Copies a single property from original to target under the same ID; original is left
  /// unchanged.
  /// </summary>
  public static void CopyTex(int propId, Material original, Material target) {
    target.SetTexture(propId, original.GetTexture(propId));
  }

  public static void CopyFloat(int propId, Material original, Material target) {
    target.SetFloat(propId, original.GetFloat(propId));
  }

  public static void CopyColor(int propId, Material original, Material target) {
    target.SetColor(propId, original.GetColor(propId));
  }

  /// <summary>
  /// Each ID is copied in turn; an empty array copies nothing.
  /// </summary>
  public static void CopyColors(int[] propIds, Material original, Material target) {
    foreach (var id in propIds) {
      target.SetColor(id, original.GetColor(id));
    }
  }

  /// <summary>
  /// The returned colors follow the order of propIds, so for RimColorSet index 3 is the rim color.
  /// </summary>
  public static Color[] GetColors(int[] propIds, Material material) {
    var col = new Color[propIds.Length];

    for (int i = 0; i < propIds.Length; i++) {
      col[i] = material.GetColor(propIds[i]);
    }

    return col;
  }
}
