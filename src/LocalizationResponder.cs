/*
 * Keeps a TextMeshPro label in step with the current language, swapping its font and text whenever
 * LanguageManager.LanguageChanged fires while the object is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationResponder : MonoBehaviour
{
    public string key;

    private TextMeshProUGUI tmpText;
    void Awake()
    {
        tmpText = this.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Subscribing and then applying at once covers a language change made while this object was
    /// disabled.
    /// </summary>
    private void OnEnable()
    {
        LanguageManager.LanguageChanged += OnLanguageChanged;
        OnLanguageChanged();
    }

    /// <summary>
    /// The event is static, so unsubscribing stops it from calling this label while it is disabled.
    /// </summary>
    private void OnDisable()
    {
        LanguageManager.LanguageChanged -= OnLanguageChanged;
    }


    /// <summary>
    /// Picks a font by country code; Chinese and Simplified Chinese share fontCN. Each language
    /// font falls back to fontEn when unassigned, and any other code uses fontEn directly.
    /// </summary>
    public void OnLanguageChanged()
    {
        var code = LanguageManager.GetCountryCode();

        if(code == GlobalProperties.COUTRY_CODES[SystemLanguage.Korean])
        {
            tmpText.font = (LanguageManager.Instance.fontKo != null)? LanguageManager.Instance.fontKo : LanguageManager.Instance.fontEn; 
        }
        else if(code == GlobalProperties.COUTRY_CODES[SystemLanguage.Chinese] || code == GlobalProperties.COUTRY_CODES[SystemLanguage.ChineseSimplified])
        {
            tmpText.font = (LanguageManager.Instance.fontCN != null) ? LanguageManager.Instance.fontCN : LanguageManager.Instance.fontEn;
        }
        else if(code == GlobalProperties.COUTRY_CODES[SystemLanguage.ChineseTraditional])
        {
            tmpText.font = (LanguageManager.Instance.fontTW != null) ? LanguageManager.Instance.fontTW : LanguageManager.Instance.fontEn;
        }
        else if(code == GlobalProperties.COUTRY_CODES[SystemLanguage.Japanese])
        {
            tmpText.font = (LanguageManager.Instance.fontJP != null) ? LanguageManager.Instance.fontJP : LanguageManager.Instance.fontEn;
        }
        else
        {
            tmpText.font = LanguageManager.Instance.fontEn;
        }
        

        // An empty key swaps only the font and leaves the current text in place.
        if(key != string.Empty)
            this.tmpText.text = LanguageManager.GetCurrentLanguageByCountryCode(key);
        
    }

}
