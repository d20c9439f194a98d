/*
 * Keeps the app's current language and the parsed CSV grid of its strings, and plays fact and
 * collect sounds. Awake loads a language from the device setting, then replaces it with a saved
 * choice if one exists. Every change goes from UpdateLanguageChoice to SetCurrentRegion and then
 * SetLanguage. SetLanguage parses the chosen TextAsset and raises OnLanguageSet so that labels can
 * reload their text. Fact audio waits briefly when the collect sound was the last clip set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    // General variables.
    public static LanguageManager instance;
    /// <summary>
    /// One of en, de, fr or es, set by SetLanguage to match the TextAsset that was loaded.
    /// </summary>
    public Language currentLanguage;
    public AudioSource audioSource;
    public AudioClip collectedSound;

    // Languages access from inspector.
    public TextAsset english;
    public TextAsset german;
    public TextAsset french;
    public TextAsset spanish;

    // These are the variables that are used to compare when retrieving the answers.
    public string currentRegion;
    /// <summary>
    /// Indexed as [column, row], as built by CSVReader.SplitCsvGrid.
    /// </summary>
    public string[,] currentLanguageGrid;
    public SystemLanguage systemLanguage;

    public delegate void OnLanguageSetHandler();
    /// <summary>
    /// Static, so handlers subscribe before any instance exists; UILabelReceiver subscribes in
    /// OnEnable.
    /// </summary>
    public static event OnLanguageSetHandler OnLanguageSet;

	private void Awake()
	{
        instance = this;
        systemLanguage = Application.systemLanguage;
        // This loads a grid even when no choice has been saved, so GetLocalizedString can be used
        // right after Awake.
        SetCurrentRegion();
        // A choice saved by UpdateLanguageChoice holds over the device's language.
        if (PlayerPrefs.HasKey("language"))
        {
            UpdateLanguageChoice(PlayerPrefs.GetString("language"));
        }
	}

    public void UpdateLanguageChoice(string languageChoice)
    {
        // Saved before mapping, so an unknown string is stored as given even though English is
        // used.
        PlayerPrefs.SetString("language", languageChoice);

        switch (languageChoice)
		{
            case "english":
                systemLanguage = SystemLanguage.English;
                break;
            case "french":
                systemLanguage = SystemLanguage.French;
                break;
            case "german":
                systemLanguage = SystemLanguage.German;
                break;
            case "spanish":
                systemLanguage = SystemLanguage.Spanish;
                break;
            // Any string other than the four lowercase names selects English.
            default:
                systemLanguage = SystemLanguage.English;
                break;
		}

        SetCurrentRegion();
    }

	// Depending on selected language the method will set new language to be used in the app.
	public void SetCurrentRegion()
	{
        switch (systemLanguage)
        {
            // If English is selected.
            case SystemLanguage.English:
                SetLanguage(english);
                break;

            // If German language is selected.
            case SystemLanguage.German:
                SetLanguage(german);
                break;

            // If French is selected.
            case SystemLanguage.French:
                SetLanguage(french);
                break;

            // If Spanish is selected.
            case SystemLanguage.Spanish:
                SetLanguage(spanish);
                break;

            // Any other device language falls back to English.
            default:
                SetLanguage(english);
                break;
        }
    }

    public void SetLanguage(TextAsset language)
	{
        // The asset is matched by reference; one that matches none of the four leaves
        // currentLanguage unchanged while its text is still parsed.
        if (language == english)
        {
            currentLanguage = Language.en;
        }
        else if (language == german)
        {
            currentLanguage = Language.de;
        }
        else if (language == french)
        {
            currentLanguage = Language.fr;
        }
        else if (language == spanish)
		{
            currentLanguage = Language.es;
		}

        // Read from csv file and store in "currentLanguageGrid" 2D array.
        currentLanguageGrid = CSVReader.SplitCsvGrid(language.text);
        // Raised after the grid is replaced, so handlers read the new strings.
        OnLanguageSet?.Invoke();
    }

    /// <summary>
    /// x selects the column and y the row, and the int casts truncate, so (2.7, 3) reads column 2,
    /// row 3.
    /// </summary>
    public string GetLocalizedString(Vector2 address)
    {
        return currentLanguageGrid[(int)address.x, (int)address.y];
    }

    public void PlayFact(AudioClip clip)
	{
        StartCoroutine(PlayFactWithDelay(clip));
	}

    IEnumerator PlayFactWithDelay(AudioClip clip)
	{
        // The one-second wait happens only when the collected sound was the last clip assigned; it
        // does not depend on how long that sound is.
        if (audioSource.clip == collectedSound)
		{
            yield return new WaitForSeconds(1.0f);
		}
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void PlayCollectedSound()
	{
        audioSource.clip = collectedSound;
        audioSource.Play();
    }

    /// <summary>
    /// Starts at once and replaces any clip that is playing, with no wait.
    /// </summary>
    public void PlayCollectedFact(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
