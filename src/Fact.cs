/*
 * Holds one fact's text and narration clip in each of four languages, as a reusable asset.
 */
using UnityEngine;

//fact scriptable object 
public class Fact : ScriptableObject
{
    public string enFact = "";
    public AudioClip enClip;
    public string deFact = "";

    public AudioClip deClip;
    public string frFact = "";
    public AudioClip frClip;
    public string esFact = "";
    public AudioClip esClip;

}
