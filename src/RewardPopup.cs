/*
 * Shows an AdBoxReward as a 3D model with a title and makes ownObject visible; Close hides it
 * again. The reward kind is chosen in the order board, character, coin, jewel. The renderers under
 * the container are then handed to the CanvasMeshElement for scaling.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Standalone reward display; each call replaces the model in ModelContainer with a new one.
/// </summary>
public class RewardPopup : MonoBehaviour {

    public BoardShop Boards;
    public CharacterShop Characters;
    public GameObject GoldPrefab;
    public GameObject GemPrefab;
    public Transform ModelContainer;

    public GameObject ownObject;
    public SimpleUI.ThreeD.CanvasMeshElement cve;

    public TextMeshProUGUI TitleText;

    public void ShowPopup(AdBoxReward rInfo)
    {
        foreach (Transform child in ModelContainer)
            Destroy(child.gameObject);
        // Destroy waits until the end of the frame, so the children are also detached now, which
        // leaves only the new model for the renderer search below.
        ModelContainer.DetachChildren();
        if (rInfo.boardIndex != -1)
        {
            Board b = Boards.GetBoardObject(rInfo.boardIndex);
            GameObject obj = Instantiate(b.gameObject, ModelContainer);
            // This is the same fixed rotation that BoxOpenOverlay gives board rewards.
            obj.transform.localEulerAngles = new Vector3(330, 270, 80);
            TitleText.text = b.Name;
        }
        else if (rInfo.characterIndex != -1)
        {
            Instantiate(Characters.GetCharacterObject(rInfo.characterIndex), ModelContainer);
            TitleText.text = Characters.GetCharacterName(rInfo.characterIndex);
        }
        else if (rInfo.coin > 0)
        {
            Instantiate(GoldPrefab, ModelContainer);
            TitleText.text = "<sprite=5>" + rInfo.coin.ToString();
        }
        else if (rInfo.jewel > 0)
        {
            Instantiate(GemPrefab, ModelContainer);
            TitleText.text = "<sprite=6>" + rInfo.jewel.ToString();
        }

        ownObject.SetActive(true);

        // Includes only the model added by this call.
        cve.rendererToScale = ModelContainer.GetComponentsInChildren<MeshRenderer>();
    }

    public void Close()
    {
        ownObject.SetActive(false);
    }


}
