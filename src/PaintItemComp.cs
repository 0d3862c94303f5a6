/*
 * Paint item that colors its child meshes with a runtime color set drawn from PotentialColorSet.
 * Awake picks one at random. OnRespawn adds the item to a shared list and recolors it to avoid the
 * current player's color, and the static ChangePaintSlopeColorByMyColor recolors every listed item
 * the same way. Items leave the list when disabled or destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

public class PaintItemComp : ItemComponent
{
    [Space(10)]
    public string ColorKey;
	public ColorSet[] PotentialColorSet;

    private MeshRenderer[] childMeshes;
    /// <summary>
    /// Shared by every instance and created in the first Awake.
    /// </summary>
    private static List<PaintItemComp> paintSlopeList;

    private int currentColorID; // RuntimeColorsetId;
    protected override void Awake()
    {
        if (paintSlopeList == null)
        {
            paintSlopeList = new List<PaintItemComp>();
        }

        base.Awake();

        RefreshMaterial();
    }

    private void RefreshMaterial()
    {
        if (childMeshes == null)
        {
            // Cached once, holding only the renderers that are active at that time.
            childMeshes = GetComponentsInChildren<MeshRenderer>();
        }

        if ( PotentialColorSet == null /*外部沒有傳玩家的色碼*/ || PotentialColorSet.Length == 0  /*外部沒有傳玩家的色碼*/)
        {
            return;
        }

        int randomSlotIndex = Random.Range(0, PotentialColorSet.Length);
		ApplyTheme(PotentialColorSet[randomSlotIndex].id);
    }

    public override void OnRespawn()
    {
        base.OnRespawn();

        // Added on respawn and removed in OnDisable, so the list holds items currently in play.
        paintSlopeList.Add(this);

        // Only the first playable character's color set is checked.
        if (LevelManager.Instance.CurrentPlayableCharacters != null && LevelManager.Instance.CurrentPlayableCharacters[0] != null)
        {
            var c= LevelManager.Instance.CurrentPlayableCharacters[0].colorComponent.myColorSet;

            ChangePaintSlopeColorByMyColor(c);
        }
    }

    public static void ChangePaintSlopeColorByMyColor(){
        if (LevelManager.Instance.CurrentPlayableCharacters != null && LevelManager.Instance.CurrentPlayableCharacters[0] != null)
        {
            var mycolor = LevelManager.Instance.CurrentPlayableCharacters[0].colorComponent.myColorSet;

            // Destroyed items compare equal to null under Unity's overload, so they are dropped
            // before recoloring.
            paintSlopeList.RemoveAll(item => item == null);
            foreach (var paint in paintSlopeList)
            {
                if (paint.gameObject != null)
                    paint.ChangePaintSlopeColorByMyColor(mycolor);
            }
        }
    }

    private void ChangePaintSlopeColorByMyColor(RuntimeColorset currentPlayerColorSet)
    {
        if (PotentialColorSet == null || PotentialColorSet.Length == 0)
        {
            return;
        }

        int colorInt = GetNotSameRandomPaintKey(currentPlayerColorSet);
        ApplyTheme(colorInt);
    }

    protected void OnDisable()
    {
        StopAllCoroutines();
        paintSlopeList.Remove(this);
    }

    public void OnDestroy()
    {
        paintSlopeList.Remove(this);
    }

    public int GetCurrentSlopeColorSet() {
        return currentColorID;
    }

    /// <summary>
    /// colorKey indexes ThemeManager.runtimeColorSets directly, so it must be a valid index there.
    /// </summary>
    private void ApplyTheme(int colorKey)
    {
        currentColorID = colorKey;
        for (int i = 0; i < childMeshes.Length; i++)
        {
            Material sharedmat = ThemeManager.Instance.runtimeColorSets[colorKey].ObsMaterial;

            childMeshes[i].material = sharedmat;
        }
    }


    /// <summary>
    /// Redraws until the shuffled id differs from the player's set id; with a single candidate it
    /// returns that id even when it matches. Example: with candidates 2 and 5, where 2 shuffles to
    /// the player's id, the result is 5.
    /// </summary>
    public int GetNotSameRandomPaintKey(RuntimeColorset currentColorSet) {
		int i = PotentialColorSet[Random.Range(0, PotentialColorSet.Length)].id;
		while (ThemeManager.Instance.GetShuffledId(i) == currentColorSet.id)
		{
            //如果不能傳到其他種顏色的畫布
			if (PotentialColorSet.Length == 1)
			{
				return i;
			}
			i = PotentialColorSet[Random.Range(0, PotentialColorSet.Length)].id;
		}
        return i;
	}
}
