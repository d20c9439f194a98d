/*
 * Holds audio clips set in the Unity inspector, grouped under headers for walking, jetpack,
 * underwater and other actions; it has no logic, so other components must read these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSound : MonoBehaviour {

    [Header("Walk")]
    public AudioClip idleSound;
    public AudioClip walkSound;

    [Header("Jetpack")]
    public AudioClip jetpackIdleSound;
    public AudioClip jetpackWalkSound;

    [Header("Underwater")]
    public AudioClip waterIdleSound;
    public AudioClip waterWalkSound;

    [Header("Other sounds")]
    public AudioClip danceSound;
    public AudioClip sleepSound;
    public AudioClip brushSound;
    public AudioClip eatSound;
    public AudioClip exploreSound;
    public AudioClip modelSound;
    public AudioClip celebrateSound;
}
