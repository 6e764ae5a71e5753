using System.Collections;
using UnityEngine;

//Moves tributes around randomly for X amount of time and leaves a deathbed behind when it is destroyed
public class Tribute : MonoBehaviour {
    public GameObject redDeath;
    public GameObject greenDeath;
    public GameObject blueDeath;

    public int speed;
    private bool moving;
    private Rigidbody2D rb2d;

	void Start () {
        rb2d = GetComponent<Rigidbody2D>();
        moving = false;
	}
	
	/// <summary>
	/// The moving flag ensures only one Scoot coroutine runs at a time per tribute.
	/// </summary>
	void Update () {
        //Runs coroutine if it doesn't have an active instance already running
        if (!moving)
        {
            moving = true;
            StartCoroutine(Scoot());
        }
	}

    //Destroy function (across scripts) triggers a deathbed instantiation matching the tribute's color
    private void OnDestroy()
    {
        // Also runs on scene unload or reload, so death markers may be created then too.
        if (gameObject.tag == "Red")
        {
            Instantiate(redDeath, transform.position, transform.rotation);
        }

        if (gameObject.tag == "Green")
        {
            Instantiate(greenDeath, transform.position, transform.rotation);
        }

        if (gameObject.tag == "Blue")
        {
            Instantiate(blueDeath, transform.position, transform.rotation);
        }
    }

    //randomly moves the tribute in a direction for a certain amount of time
    private IEnumerator Scoot()
    {
        // Integer Range excludes 10, so each component is -10 to 9 and a zero vector is possible,
        // giving no push.
        Vector2 movement = new Vector2(Random.Range(-10, 10), Random.Range(-10, 10));
        // Forces add to existing velocity, so tributes keep drifting unless drag slows them.
        rb2d.AddForce(movement * speed);
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        // Clearing the flag lets the next Update start a new push after a 1 to 3 second wait.
        moving = false;
    }
}
