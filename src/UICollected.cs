/*
 * Each collected-item entry names itself after its GameObject and loads a matching Fact asset. It
 * wires its own Button to play that fact's audio. SetLabel shows the fact text for a given
 * language, and PlayFact picks the clip for LanguageManager's current language. The tick shows the
 * isCollected flag, which is set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollected : MonoBehaviour
{
    public string collectableName = "";
    public string factPath = "";
    public string placeName = "";
    public Fact thisFact;
    public bool isCollected;
    public Image tick;

    private void Awake()
	{
        collectableName = gameObject.name;
        // An object named Shell loads Facts/Shell from Resources; Resources.Load returns null when
        // no such Fact exists.
        factPath = "Facts/" + collectableName;
        thisFact = Resources.Load<Fact>(factPath);
        // The GameObject must also carry a Button component.
        gameObject.GetComponent<Button>().onClick.AddListener(PlayFact);
    }

    public void SetApperance()
	{
        // The tick shows only the isCollected flag; nothing in this class sets that flag.
        tick.gameObject.SetActive(IsCollected());
	}

    public bool IsCollected()
    {
        return isCollected;
    }

    public void SetLabel(Language language)
    {
        switch (language)
        {
            case Language.en:
                gameObject.GetComponent<Text>().text = thisFact.enFact;
                break;
            case Language.de:
                GetComponent<Text>().text = thisFact.deFact;
                break;
            case Language.fr:
                GetComponent<Text>().text = thisFact.frFact;
                break;
            case Language.es:
                GetComponent<Text>().text = thisFact.esFact;
                break;
            // Any other language leaves the current text as it is.
            default:
                break;
        }
    }

    public void PlayFact()
	{
        // The language comes from LanguageManager rather than a parameter as in SetLabel.
        switch (LanguageManager.instance.currentLanguage)
        {
            case Language.en:
                LanguageManager.instance.PlayCollectedFact(thisFact.enClip);
                break;
            case Language.de:
                LanguageManager.instance.PlayCollectedFact(thisFact.deClip);
                break;
            case Language.es:
                LanguageManager.instance.PlayCollectedFact(thisFact.esClip);
                break;
            case Language.fr:
                LanguageManager.instance.PlayCollectedFact(thisFact.frClip);
                break;
            default:
                break;
        }
    }
}
