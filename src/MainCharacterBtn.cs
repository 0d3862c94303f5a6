/*
 * Main-menu character button. It polls GameDataManager every frame, swaps the icon only when
 * selectedCharacterIndex changes, and shows the level-up marker while a character upgrade is
 * available. OpenCharacter opens the character shop at the selected index.
 */
using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class MainCharacterBtn : MonoBehaviour
{
    [Header("人物icon sprites")]
    public Sprite[] characterBtnSprites;
    public Image characterBtnImage;
    public Image levelupImage;
    public TextMeshProUGUI levelText;

    private int lastSelectedIndex;

    public GameObject characterOverlay;
    public GameObject mainUIController;

    private void Awake()
    {
        // -1 forces the icon to be set on the first Update with user data.
        lastSelectedIndex = -1;
    }

    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null)
        {
            int selectedCharacterIndex = Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex;
            if (lastSelectedIndex != selectedCharacterIndex)
            {
                ChangeCharacterData(selectedCharacterIndex);
            }
            lastSelectedIndex = selectedCharacterIndex;

            if (Singleton<GameDataManager>.Instance.CheckCharacterUpgrade())
            {
                levelupImage.gameObject.SetActive(true);
            }
            else
                levelupImage.gameObject.SetActive(false);
        }
    }

    public void ChangeCharacterData(int _characterIndex)
    {

        // An index past the sprite array falls back to sprite 0. For example, with 5 sprites,
        // index 7 shows sprite 0.
        if (_characterIndex < characterBtnSprites.Length)
        {
            characterBtnImage.sprite = characterBtnSprites[_characterIndex];
        }
        else
        {
            Debug.Log("Character sprite is not exist");
            characterBtnImage.sprite = characterBtnSprites[0];
        }
        // Runs on every icon change, including the first one after Awake.
        clsUserAchievement.LogIn(1);
    }

    public void OpenCharacter()
    {
        characterOverlay.SetActive(true);
        characterOverlay.GetComponent<CharacterShop>().SetCurrentIndex(Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex);
        mainUIController.GetComponent<MainUITransition>().AnimationPlayer_In();
    }
}
