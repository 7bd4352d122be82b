/*
 * Picks the interface language on Awake. If user prefs hold no language yet, it maps the device
 * system language to a supported one, falling back to English, then applies and stores it. Refresh
 * reapplies the stored language to Localization.
 */
using Aircraft;
using Aircraft.UI;
using UnityEngine;

/// <summary>
/// Localizes interface.
/// Scene should have Localization component.
/// </summary>
public class Localizer : MonoBehaviour
{
  /// <summary>
  /// First initializes system. Then pre-loads starting view.
  /// </summary>
  private void Awake()
  {
    Initialize();
  }

  /// <summary>
  /// Checks if we already selected language. If not - guesses it and saves it  
  /// </summary>
  private static void Initialize()
  {
    Languages preferredLanguage = UserPrefs.Instance.Language;
    // if language was not selected earlier we will guess it
    if (preferredLanguage != Languages.None)
    {
      // When a language is already stored, this returns without touching Localization.language;
      // Refresh applies the stored one.
      return;
    }
    // English is set before the switch, so languages without a case stay English.
    preferredLanguage = Languages.English;
    switch (Application.systemLanguage)
    {
      case SystemLanguage.Russian:
        preferredLanguage = Languages.Russian;
        break;
      case SystemLanguage.Danish :
        preferredLanguage = Languages.Danish;
        break;
      case SystemLanguage.Spanish :
        preferredLanguage = Languages.Spanish;
        break;
      case SystemLanguage.Italian :
        preferredLanguage = Languages.Italian;
        break;
      // All three Chinese variants map to the single Chinese entry.
      case SystemLanguage.ChineseTraditional:
      case SystemLanguage.ChineseSimplified:
      case SystemLanguage.Chinese:
        preferredLanguage = Languages.Chinese;
        break;
      case SystemLanguage.Korean:
        preferredLanguage = Languages.Korean;
        break;
      case SystemLanguage.German:
        preferredLanguage = Languages.German;
        break;
      case SystemLanguage.Polish:
        preferredLanguage = Languages.Polish;
        break;
      case SystemLanguage.Portuguese:
        preferredLanguage = Languages.Portuguese;
        break;
      case SystemLanguage.French:
        preferredLanguage = Languages.French;
        break;
      case SystemLanguage.Czech:
        preferredLanguage = Languages.Czech;
        break;
      case SystemLanguage.Swedish:
        preferredLanguage = Languages.Swedish;
        break;
      case SystemLanguage.Japanese:
        preferredLanguage = Languages.Japanese;
        break;
      // The listed languages share the default branch and also get English.
      default:
      case SystemLanguage.Hungarian:
      case SystemLanguage.Indonesian:
      case SystemLanguage.Icelandic:
        preferredLanguage = Languages.English;
        break;
    }
    // The enum name is used as the Localization language name, e.g. Languages.German becomes
    // "German".
    Localization.language = preferredLanguage.ToString();
    UserPrefs.Instance.Language = preferredLanguage;
  }

  public static void Refresh()
  {
    Localization.language = UserPrefs.Instance.Language.ToString();
  }
}
