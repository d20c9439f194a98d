/*
 * Animation events on this object's clips call these public methods by name. They do three things:
 * clear Animator bools, play a sound picked by a string key from the sibling AudioSound component,
 * and show or hide props located by tag. Each prop reference and the AudioSource are looked up on
 * first use and cached in the fields below, so later calls skip the scene search. The two jetpack
 * checks act only when ViewBookAR reports VR mode.
 */
using UnityEngine;

//is called in animation timeline to play audio responding to animation
public class EventTrigger : MonoBehaviour
{
    /// <summary>
    /// Filled on the first PlaySound call and reused after that.
    /// </summary>
    private AudioSource currentAudioSource;
    private GameObject helmet;
    private GameObject tablet;
    private GameObject watermelon;
    private GameObject jetpackHulk;
    private GameObject pizza;
    private GameObject map;
    private GameObject marker;
    private GameObject jetpackOcto;

    public void CelebrateStart()
    {
        // Sets the "collected" condition back to false so the Animator does not keep taking
        // transitions that test it.
        this.gameObject.GetComponent<Animator>().SetBool("collected", false);
    }

    public void ActionOff()
    {
        // Clears "action" in the same way, so the Animator leaves the action state only through
        // its own transitions.
        this.gameObject.GetComponent<Animator>().SetBool("action", false);
    }

    public void PlaySound(string audio)
    {
        // Fetched lazily, so the object needs an AudioSource before the first sound event fires.
        if (currentAudioSource == null)
        {
            currentAudioSource = this.gameObject.GetComponent<AudioSource>();
        }

        // The keys are matched exactly and are case-sensitive. Each branch reads one clip field
        // from the AudioSound component on this same object.
        if (audio == "idle")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().idleSound;
        }
        else if (audio == "walk")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().walkSound;
        }
        else if (audio == "jetpackIdle")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().jetpackIdleSound;
        }
        else if (audio == "jetpackWalk")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().jetpackWalkSound;
        }

        else if (audio == "waterIdle")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().waterIdleSound;
        }

        else if (audio == "waterWalk")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().waterWalkSound;
        }
        else if (audio == "celebrate")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().celebrateSound;
        }

        else if (audio == "model")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().modelSound;
        }

        else if (audio == "eat")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().eatSound;
        }

        else if (audio == "sleep")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().sleepSound;
        }

        else if (audio == "dance")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().danceSound;
        }

        else if (audio == "brush")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().brushSound;
        }

        else if (audio == "explore")
        {
            currentAudioSource.clip = this.gameObject.GetComponent<AudioSound>().exploreSound;
        }

        // A key that matches no branch leaves the clip unchanged, so the previously chosen clip
        // plays again.
        currentAudioSource.Play();
    }

    public void HelmetOn()
    {

        // FindGameObjectWithTag returns only active objects. Caching the reference here lets later
        // calls reach the helmet again after HelmetOff has deactivated it.
        if (helmet == null)
        {
            helmet = GameObject.FindGameObjectWithTag("helmet");
        }
        helmet.SetActive(true);

    }

    public void HelmetOff()
    {
        if (helmet == null)
        {
            helmet = GameObject.FindGameObjectWithTag("helmet");
        }
        helmet.SetActive(false);

    }

    public void TabletOn()
    {

        if (tablet == null)
        {
            tablet = GameObject.FindGameObjectWithTag("tablet");
        }
        tablet.SetActive(true);

    }

    public void TabletOff()
    {
        if (tablet == null)
        {
            tablet = GameObject.FindGameObjectWithTag("tablet");
        }
        tablet.SetActive(false);

    }

    /// <summary>
    /// Follows the same find-once, then toggle pattern as the helmet and tablet methods.
    /// </summary>
    public void WatermelonOn()
    {
        if (watermelon == null)
        {
            watermelon = GameObject.FindGameObjectWithTag("watermelon");
        }
        watermelon.SetActive(true);
        
    }

    public void WatermelonOff()
    {
        if (watermelon == null)
        {
            watermelon = GameObject.FindGameObjectWithTag("watermelon");
        }
        watermelon.SetActive(false);

    }
    // for some reason it did not disable jetpack when hulk is spawned 
    public void CheckHulkJetpack()
    {
        // Reads the static ViewBookAR instance. Outside VR mode the jetpack is left as it is.
        if (ViewBookAR.instance.vrMode) //if vr mode, then disable jetpack
        {
            if (jetpackHulk == null)
            {
                jetpackHulk = GameObject.FindGameObjectWithTag("jetpack");
            }
            // Disabling the renderer hides the mesh while the object stays active, so a later tag
            // search can still find it.
            jetpackHulk.GetComponent<MeshRenderer>().enabled = false;
        }
        

    }

    public void PizzaOn()
    {

        if (pizza == null)
        {
            pizza = GameObject.FindGameObjectWithTag("pizza");
        }
        pizza.SetActive(true);

    }

    public void PizzaOff()
    {
        if (pizza == null)
        {
            pizza = GameObject.FindGameObjectWithTag("pizza");
        }
        pizza.SetActive(false);

    }

    public void ExploreSetOn()
    {
        if (map == null)
        {
            map = GameObject.FindGameObjectWithTag("map");
        }

        // Both references are resolved before either is toggled, so map and marker always change
        // together.
        if (marker == null)
        {
            marker = GameObject.FindGameObjectWithTag("marker");
        }
        map.SetActive(true);
        marker.SetActive(true);

    }

    public void ExploreSetOff()
    {
        if (map == null)
        {
            map = GameObject.FindGameObjectWithTag("map");
        }
        if (marker == null)
        {
            marker = GameObject.FindGameObjectWithTag("marker");
        }
        map.SetActive(false);
        marker.SetActive(false);

    }

    /// <summary>
    /// Mirrors CheckHulkJetpack but turns off a SkinnedMeshRenderer instead of a MeshRenderer.
    /// </summary>
    public void CheckOctoJetpack()
    {
       
       
        if (ViewBookAR.instance.vrMode) //if vr mode, then disable jetpack
        {
            if (jetpackOcto == null)
            {
                // Uses the same "jetpack" tag as the Hulk check, so it takes whichever active
                // object with that tag the search returns first.
                jetpackOcto = GameObject.FindGameObjectWithTag("jetpack");
            }
            jetpackOcto.GetComponent<SkinnedMeshRenderer>().enabled = false;
        }
    }
}
