/*
 * Reacts, each physics step that another collider stays in this object's trigger, to that
 * collider's tag. Collectables put this object's animator in a collected, zero-speed state, are
 * collected and hidden; walls and obstacles play ViewBookAR's sound, face this object level toward
 * its parent and turn the VR camera around; prewalls play a child particle effect.
 */
using UnityEngine;

public class CharacterColliderDetection : MonoBehaviour
{
    bool letCollide = true;
    private bool wall = false;
    private float timer = 0;
    public Animator cylinderAnimator;

    private void OnTriggerStay(Collider other)
    {
        Debug.Log(other.gameObject.name + " collides with explorer");

        if (other.gameObject.tag != "walls" && other.gameObject.tag != "obstacle" && other.gameObject.tag != "prewall")
        {   //when colliding with a collectable, "collect" item on correct scene
            gameObject.GetComponent<Animator>().SetBool("collected", true);
            gameObject.GetComponent<Animator>().SetFloat("speed", 0f);
            other.GetComponent<UICollectable>().Collect();
            // Deactivating the item ends the contact, so it is not collected again on the next
            // step.
            other.gameObject.SetActive(false);
        }

        else if (other.gameObject.tag == "walls")
        {
            ViewBookAR.instance.gameObject.GetComponent<AudioSource>().Play();
            // Using this object's own y keeps the turn level: self at (3,1,4) and parent at
            // (0,5,0) give direction (-3,0,-4).
            Vector3 direction = new Vector3(this.transform.parent.position.x, this.transform.position.y, this.transform.parent.position.z);
            transform.rotation = Quaternion.LookRotation(direction - this.transform.position);
            this.GetComponentInChildren<VRCamera>(true).TurnAround();
        }

        else if (other.gameObject.tag == "prewall")
        {
            other.gameObject.GetComponentInChildren<ParticleSystem>().Play();
        }

        else if (other.gameObject.tag == "obstacle")
        {
            ViewBookAR.instance.gameObject.GetComponent<AudioSource>().Play();
            Vector3 direction = new Vector3(this.transform.parent.position.x, this.transform.position.y, this.transform.parent.position.z);
            transform.rotation = Quaternion.LookRotation(direction - this.transform.position);
            this.GetComponentInChildren<VRCamera>(true).TurnAround();
        }
    }
}
