/*
 * Two buttons switch the shared localization singleton between English and Chinese, tinting the
 * button for the current language white and the other grey. Awake reads the starting language,
 * falls back to English for any other, wires the click handlers, then tints once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour {

    public Button EnglishButton;

    public Button ChinaButton;

    Color colorNotActive = Color.grey;
    Color colorActive = Color.white;
    /// <summary>
    /// Keeps the enum's default value if no singleton exists when Awake runs.
    /// </summary>
    Languages currentLanguage;

    void Awake()
    {
        if (GBNLocalization.Instance)
        {
            currentLanguage = GBNLocalization.Instance.language;
            // Only EN and ZH have buttons; without this fallback SetButtons would match no case
            // and leave both tints unchanged.
            if (currentLanguage != Languages.EN && currentLanguage != Languages.ZH)
            {
                currentLanguage = Languages.EN;
            }
        }

        if (EnglishButton)
        {
            EnglishButton.onClick.AddListener(SetEnglish);
        }
        if (ChinaButton)
        {
            ChinaButton.onClick.AddListener(SetChina);
        }
        SetButtons();
    }

    void SetEnglish()
    {
        if (GBNLocalization.Instance)
        {
            // The local language and the tints change only when the singleton exists, so the
            // highlight never shows a language that was not applied.
            GBNLocalization.Instance.ChangeLanguage(Languages.EN);
            currentLanguage = Languages.EN;
            SetButtons();
        }
    }
    void SetChina()
    {
        if (GBNLocalization.Instance)
        {
            GBNLocalization.Instance.ChangeLanguage(Languages.ZH);
            currentLanguage = Languages.ZH;
            SetButtons();
        }
    }
    void SetButtons()
    {
        switch (currentLanguage)
        {
            case Languages.ZH:
                {
                    if (EnglishButton)
                        EnglishButton.image.color = colorNotActive;
                    if (ChinaButton)
                        ChinaButton.image.color = colorActive;
                } break;

            case Languages.EN:
                {
                    if (EnglishButton)
                        EnglishButton.image.color = colorActive;
                    if (ChinaButton)
                        ChinaButton.image.color = colorNotActive;
                } break;
        }
    }
}
