/*
 * Keeps one alien from alienTypes active and tracks the colour combo it wears. SetAlienType
 * performs the switch, and the other selection calls go through it, while skin stepping changes
 * the active alien's material directly. Each alien stores its own currentSkin, so switching away
 * and back restores the skin it last wore.
 */
using UnityEngine;

public class ExplorerSelector : MonoBehaviour
{
    public static ExplorerSelector instance;
    public string name;

    public Alien[] alienTypes;
    public Alien currentAlien;
    private int currentAlienCount;

    ColourCombo[] skins;
    public int CurrentMaterial
    {
        get { return currentAlienComboCount; }
        private set { currentAlienComboCount = value; }
    }
    private int currentAlienComboCount;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetAlienType(AlienType.Astro, 0);
    }

    /// <summary>
    /// The current combo index is saved on the outgoing alien first, so currentAlien must already
    /// be assigned when Start runs. A skin of -1 keeps the incoming alien's stored skin; any other
    /// value replaces it.
    /// </summary>
    void SetAlienType(AlienType type, int skin = -1)
    {
        currentAlien.currentSkin = currentAlienComboCount;

        for (int i = 0; i < alienTypes.Length; i++)
        {
            var alien = alienTypes[i];
            alien.gameObject.SetActive(false);
            if (alien.alienType == type)
            {
                currentAlien = alien;
                currentAlien.gameObject.SetActive(true);
                currentAlienCount = i;

                skins = currentAlien.uiAppearance.skins;

                if (skin > -1)
                {
                    currentAlien.currentSkin = skin;
                }

                currentAlienComboCount = currentAlien.currentSkin;
                currentAlien.appearance.SetCurrentMaterial(currentAlienComboCount);
            }
        }
    }

    /// <summary>
    /// Steps of +1 or -1 wrap around: -1 from index 0 gives Length - 1, and +1 from the last index
    /// gives 0.
    /// </summary>
    public void SetNextAlien(int value)
    {
        currentAlienCount += value;

        if (currentAlienCount == -1)
        {
            currentAlienCount = alienTypes.Length - 1;
        }

        if (currentAlienCount >= alienTypes.Length)
        {
            currentAlienCount = 0;
        }

        SetAlienType(alienTypes[currentAlienCount].alienType);
    }

    public void SetAlien(int type, int skin)
    {
        SetAlienType(alienTypes[type].alienType, skin);
    }

    public Sprite GetSilhouette()
    {
        return currentAlien.alienSilhouette;
    }

    public int GetAlien()
    {
        return currentAlienCount;
    }

    public ColourCombo GetNextSkin(int value)
    {
        currentAlienComboCount += value;

        // Wraps the same way as SetNextAlien, over the active alien's skins.
        if (currentAlienComboCount == -1)
        {
            currentAlienComboCount = skins.Length - 1;
        }

        if (currentAlienComboCount >= skins.Length)
        {
            currentAlienComboCount = 0;
        }

        currentAlien.appearance.SetCurrentMaterial(currentAlienComboCount);

        // Stored on the alien so that a later alien switch and GetCurrentSkin use the same index.
        currentAlien.currentSkin = currentAlienComboCount;

        return skins[currentAlienComboCount];
    }

    public ColourCombo GetCurrentSkin()
    {
        return skins[currentAlien.currentSkin];
    }

    public ColourCombo GetSkin(int value)
    {
        return skins[value];
    }

    /// <summary>
    /// Returns the same value as CurrentMaterial.
    /// </summary>
    public int GetSkin()
    {
        return currentAlienComboCount;
    }
}
