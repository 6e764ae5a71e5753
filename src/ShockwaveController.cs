using UnityEngine;

//this script expands and deletes all shockwaves
public class ShockwaveController : MonoBehaviour {

    public float speed;
	
	void Update () {
        //increments the size of the shockwave
        transform.localScale = new Vector3(transform.localScale.x + speed * Time.deltaTime, transform.localScale.x + speed * Time.deltaTime, 0);

        //destroys the shockwave after a certain size
        if (transform.localScale.x > 2)
        {
            Destroy(gameObject);
        }
	}
}
