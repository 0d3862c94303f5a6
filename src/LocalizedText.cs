/*
 * Applies localized strings and language-specific TextMeshPro fonts to a configured list of text
 * elements. Awake fills the texts from the dictionary for the current country code. OnEnable
 * subscribes to LanguageManager.LanguageChanged and refreshes immediately, and OnDisable
 * unsubscribes. OnLanguageChanged handles only TextMeshPro elements, while
 * RefreshByCurrentCountryCode writes both legacy Text and TextMeshPro elements.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class LocalizedText : MonoBehaviour
{
    [System.Serializable]
    public struct TextElement {
        public string key;
        public Text uiText;
        public TextMeshProUGUI textMeshProText;
    }

    public TextElement[] elements;

    void Awake () {
		RefreshByCurrentCountryCode ();
    }
    private void OnEnable() {
        LanguageManager.LanguageChanged += OnLanguageChanged;
        // Called right after subscribing, so a language change made while the object was disabled
        // is still picked up.
        OnLanguageChanged ();
    }
    private void OnDisable() {
        LanguageManager.LanguageChanged -= OnLanguageChanged;
    }

    public void OnLanguageChanged() {
        foreach(TextElement element in elements) {
            // Elements without a TextMeshPro reference are skipped entirely here, so their legacy
            // Text is updated only by RefreshByCurrentCountryCode.
            if (true == (element.textMeshProText == null)) continue;
            string countryCode = LanguageManager.GetCountryCode ();


			// Each language uses its own font when it is set and falls back to fontEn when it is
			// null. Chinese and ChineseSimplified share fontCN.
			if (countryCode == GlobalProperties.COUTRY_CODES [SystemLanguage.Korean])
				(element.textMeshProText).font = (LanguageManager.Instance.fontKo != null) ? LanguageManager.Instance.fontKo : LanguageManager.Instance.fontEn;
			else if (countryCode == GlobalProperties.COUTRY_CODES [SystemLanguage.Chinese] ||
			         countryCode == GlobalProperties.COUTRY_CODES [SystemLanguage.ChineseSimplified])
				(element.textMeshProText).font = (LanguageManager.Instance.fontCN != null) ? LanguageManager.Instance.fontCN : LanguageManager.Instance.fontEn;
			else if (countryCode == GlobalProperties.COUTRY_CODES [SystemLanguage.ChineseTraditional])
				(element.textMeshProText).font = (LanguageManager.Instance.fontTW != null) ? LanguageManager.Instance.fontTW : LanguageManager.Instance.fontEn;
			else if (countryCode == GlobalProperties.COUTRY_CODES [SystemLanguage.Japanese])
				(element.textMeshProText).font = (LanguageManager.Instance.fontJP != null) ? LanguageManager.Instance.fontJP : LanguageManager.Instance.fontEn;
			else
				(element.textMeshProText).font = LanguageManager.Instance.fontEn;

			// An element with an empty key only gets the font; the later elements still get theirs.
			if (element.key == string.Empty) {
				continue;
			}
			element.textMeshProText.text = LanguageManager.GetCurrentLanguageByCountryCode (element.key);
	
        }
        return;
    }

	public void RefreshByCurrentCountryCode() {
		// If there is no dictionary for the current code, nothing is changed.
		Dictionary<string, string> langDic = LanguageManager.GetLocalizedDic (LanguageManager.GetCountryCode ());
		if (langDic == null)
			return;
		for (int i = 0; i < elements.Length; ++i) {			
			TextElement item = elements [i];
			string text = "";
			// A missing key leaves text null, because TryGetValue resets its out value on failure,
			// so that element's text is set to null.
			langDic.TryGetValue (item.key, out text);
			if (item.uiText != null) {
				elements [i].uiText.text = text;
			}
			if (item.textMeshProText != null) {
				elements [i].textMeshProText.text = text;
			}
		}
	}
}
