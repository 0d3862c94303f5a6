using UnityEngine;

/* 장애물 색깔을 정의하고, 프리팹 하이어라키를 디자인하는데 도움이 되도록 구현하였습니다.
 */

[CreateAssetMenu(menuName = "ColorSet")]
public class ColorSet : ScriptableObject
{
	/// <summary>
	/// Unshuffled id; compare it through ThemeManager.GetShuffledId.
	/// </summary>
	public int id;
	public Color color;
	public Material ObsMaterial;
}
