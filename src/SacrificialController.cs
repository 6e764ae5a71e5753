using UnityEngine;

// This controls the circle follies. If one collides with their own incoming person it scores, else it explodes and counts as a failure
public class SacrificialController : MonoBehaviour {
    public GameObject haze;
    public Setup setup;

	void Start () {
	
	}
	
	void Update () {
	
	}

    //This function is triggered when the sacrifice collides with an incoming subject
    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Expects at least two AudioSource components on this object: index 0 for a match, index 1
        // for a mismatch.
        AudioSource[] sounds = GetComponents<AudioSource>();

        //If tags match, the subject is destroyed and scoring takes place
        if (coll.gameObject.tag == this.gameObject.tag)
        {
            // A match is decided purely by tag equality, so circle and figure prefabs must share
            // tag names.
            sounds[0].Play();
            Destroy(coll.gameObject);
            setup.Score();
        }
        //if tags don't match, the subject is destroyed in a haze and a failure is counted
        else
        {
            // Anything with a different tag entering the trigger is destroyed and counted as a
            // failure.
            sounds[1].Play();
            Instantiate(haze, transform.position, transform.rotation);
            Destroy(coll.gameObject);
            setup.Fail();
        }
    }
}
