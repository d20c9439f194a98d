/*
 * Shows the CSV string at address in this object's Text and reloads it each time LanguageManager
 * raises OnLanguageSet while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILabelReceiver : MonoBehaviour
{
    public Vector2 address;
    public string symbol = "";
    public bool isDebugThis;
    public bool forceReloadOnEnable;

	private void OnEnable()
	{
        // Subscribing only while enabled means inactive labels are not updated until re-enabled.
        LanguageManager.OnLanguageSet += SetMyLocalizedText;

        // Without this flag, an enabled label keeps its old text until the next language change.
        if (forceReloadOnEnable)
		{
            SetMyLocalizedText();
        }
    }

	private void OnDisable()
	{
        LanguageManager.OnLanguageSet -= SetMyLocalizedText;
	}

    public void SetMyLocalizedText()
    {
        string localizedText = "";

        // With no manager yet, the existing text stays as it is.
        if (LanguageManager.instance != null)
        {
            localizedText = LanguageManager.instance.GetLocalizedString(address);

            if (GetComponent<Text>() != null)
            {
                GetComponent<Text>().text = localizedText;
            }
        }
    }
}
