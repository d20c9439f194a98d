/*
 * Holds an alien's name, silhouette, type, skin index and mood, and caches the AlienAppearance and
 * UIAlien components that the RequireComponent attributes keep on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(AlienAppearance))]
[RequireComponent(typeof(UIAlien))]
public class Alien : MonoBehaviour
{
    public string alienName = "";
    public Sprite alienSilhouette;
    public AlienType alienType;
    [HideInInspector]
    public AlienAppearance appearance;
    [HideInInspector]
    public UIAlien uiAppearance;
    [HideInInspector]
    public int currentSkin;
    public float moodValue;

    public void Start()
	{
        // Both references stay null until Start runs, so code reading them earlier gets null.
        appearance = gameObject.GetComponent<AlienAppearance>();
        uiAppearance = gameObject.GetComponent<UIAlien>();
    }
}
