using System.Collections;
using UnityEngine;

//Controlls the god-player with WASD controls to run around and evacuate their hate out
public class PlayerController : MonoBehaviour {

    public float speed;
    private Vector3 movement;
    private Vector3 position;
    public Sprite angry;
    public Sprite nice;
    public GameObject shockwave;
    private float calmAt;
	
	void Start () {
	
	}
	
	void Update () {
        //Moves the character around the board
        movement = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        // Scaled by deltaTime so speed is units per second regardless of frame rate; diagonal
        // input is not normalised, so diagonal movement is faster.
        position = transform.position + movement * speed * Time.deltaTime;
        // Keeps the player inside a 56 by 34 unit field centred on the origin.
        position.x = Mathf.Clamp(position.x, -28f, 28f);
        position.y = Mathf.Clamp(position.y, -17f, 17f);
        transform.position = position;

        //Spacebar will make a loud noise and make an angry face
        if (Input.GetKeyDown("space"))
        {
            // Each press starts its own coroutine; only the last one restores the nice sprite.
            StartCoroutine(Scream());
        }

        //Escape key will quit the game
        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
	}

    //Play scream actions when scream button is pressed
    private IEnumerator Scream()
    {
        //Play scream sound and spawn propogating shockwave
        GetComponent<AudioSource>().Play();
        // The shockwave spawns at the player's position and is left to expand and destroy itself.
        Instantiate(shockwave, transform.position, transform.rotation);
        //Switch sprites from nice to angry
        GetComponent<SpriteRenderer>().sprite = angry;
        //Make sprite angry for a second
        calmAt = Time.time + 1;
        yield return new WaitForSeconds(1);
        // Unless another scream has started since.
        if (Time.time >= calmAt)
            GetComponent<SpriteRenderer>().sprite = nice;
    }
}
