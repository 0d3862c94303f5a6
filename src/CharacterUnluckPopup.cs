/*
 * Coin purchase popup for a character. Start hides the ad button, so only the coin path stays.
 * SetModelInfo shows a 3D model of the character and its two skills. CoinClickHandler buys and
 * equips the character, saves character and user data and closes the popup.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CharacterUnluckPopup : BasePopup
{
    public GameObject skill1;
    public GameObject skill2;
    private CharacterData characterData;

    public override void Start()
    {
        base.Start();
        adBtn.SetActive(false);
    }

    public override void SetModelInfo(object _data, string _coin, CoinType _coinType)
    {
        base.SetModelInfo(_data, _coin, _coinType);
        characterData = _data as CharacterData;
        // A model left from an earlier call is found by its fixed name "UI_Player" and destroyed.
        // The new model gets the same name, so the next call can find it.
        if (transform.Find("UI_Player"))
        {
            Destroy(transform.Find("UI_Player").gameObject);
        }

        GameObject player_ui_obj = Instantiate(Resources.Load<GameObject>(characterData.uiPrefabPath), gameObject.transform);
        player_ui_obj.name = "UI_Player";
        player_ui_obj.transform.localPosition = new Vector3(0, -45, -110);
        player_ui_obj.transform.localScale = new Vector3(25, 25, 25);

        // Skill icons are looked up in CharacterShop's icon table by each skill's icon key, so
        // CharacterShop.instance must exist here.
        skill1.GetComponentInChildren<Image>().sprite = CharacterShop.instance.skillIconDict[characterData.Skill.first_skill_icon];
        skill1.GetComponentInChildren<Text>().text = characterData.Skill.first_skill_name;
        skill2.GetComponentInChildren<Image>().sprite = CharacterShop.instance.skillIconDict[characterData.Skill.second_skill_icon];
        skill2.GetComponentInChildren<Text>().text = characterData.Skill.second_skill_name;
    }

    public override void CoinClickHandler()
    {
        // BuyCharacter gets an empty callback, and equipping and saving follow right after it
        // returns.
        Singleton<DataManager>.Instance.BuyCharacter(characterData, characterData.index, () => { });
        Singleton<GameDataManager>.Instance.EquipCharacter(characterData.index);
        Singleton<DataManager>.Instance.SaveCharacterData();
        Singleton<DataManager>.Instance.SaveUserData();
        base.CoinClickHandler();
        CloseHandler();
    }

    public override void CloseHandler()
    {
        base.CloseHandler();
    }
}
