using UnityEngine;
using UnityEngine.UI;

//This forces the Button component to become a  requirement of using this script
[RequireComponent(typeof(Button))]
//This forces the AudioSource component to become a  requirement of using this script
[RequireComponent(typeof(AudioSource))]
public class ClickSound : MonoBehaviour {

    //Assign a sound in the inspector
    public AudioClip sound;

    //Create a variable to hold our button
    Button button;

    //Create a variable to hold our audio source
    AudioSource source;

    // Use this for initialization
    void Start() {

        //Get our button component
        button = gameObject.GetComponent<Button>();

        //Get our Audio source component
        source = gameObject.GetComponent<AudioSource>();

        //For each object with ClickSound scripts, a listener is added to call PlaySound() on button click.
        button.onClick.AddListener(() => { PlaySound();});
    }

    
    /// <summary>
    /// Called only through the onClick listener from Start; RequireComponent keeps button and
    /// source present.
    /// </summary>
    void PlaySound() {
        //Playes the clicked sound
        Debug.Log("Playing click sound");
        // PlayOneShot plays the inspector clip and lets quick repeat clicks overlap instead of
        // restarting.
        source.PlayOneShot(sound);
    }
}
