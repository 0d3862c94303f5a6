/*
 * Runtime copy of a ColorSet that keeps its id and color and clones its obstacle material into a
 * new Material.
 */
using UnityEngine;

public class RuntimeColorset {
  public int id;
  public Color color;
  public Material ObsMaterial;

  public RuntimeColorset(ColorSet colorset) {
    id = colorset.id;
    color = colorset.color;
    ObsMaterial = new Material(colorset.ObsMaterial);
  }
}
