/*
 * Pairs an alien type with its selectable skins, each one two colours.
 */
using System;
using UnityEngine;

public class UIAlien : MonoBehaviour
{
    public AlienType type;
    public ColourCombo[] skins;
}

[System.Serializable]
public class ColourCombo
{
    public Color32 colourA;
    public Color32 colourB;
}
