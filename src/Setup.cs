using UnityEngine;
using UnityEngine.UI;

//This controls most of the scoring and spawning mechanics. It keeps track of scores and spawns all incoming subjects
public class Setup : MonoBehaviour {
    public int spawnRateFloor;
    public int spawnRateCeiling;

    public GameObject redSacrifice;
    public GameObject blueSacrifice;
    public GameObject greenSacrifice;

    public GameObject redCircle;
    public GameObject blueCircle;
    public GameObject greenCircle;

    public Text scoreText;
    public Text failText;

    public GameObject victory;
    public GameObject defeat;

    public GameObject replayButton;
    public GameObject exitButton;
    public GameObject startButton;
    public GameObject instructions;

    private int spawnRate;
    private int randomizer;
    private Vector3 spawnLocation;
    private int score;
    private int fails;
    private bool ended;

    // Initialize the spawning stream of incoming subjects
    public void Initialize()
    {
        //remove menu stuff
        startButton.SetActive(false);
        instructions.SetActive(false);

        //set scores
        scoreText.text = "0";
        failText.text = "0";

        //selects the amount of random people that will spawn
        spawnRate = Random.Range(spawnRateFloor, spawnRateCeiling);

        //Spawn each tribute one by one in random locations
        for (int i = 0; i < spawnRate; i++)
        {
            //Randomize spawn location and make sure it doesn't spawn on sacrifice circles
            spawnLocation = new Vector3(Random.Range(-28f, 28f), Random.Range(-13f, 13f), 0);
            // Resamples until the point lies outside all three circle bounds; if the circles
            // covered the whole spawn area this would never finish.
            while (redCircle.GetComponent<Collider2D>().bounds.Contains(spawnLocation) || greenCircle.GetComponent<Collider2D>().bounds.Contains(spawnLocation) || blueCircle.GetComponent<Collider2D>().bounds.Contains(spawnLocation))
            {
                // The spawn area is 4 units shorter vertically than the player's field.
                spawnLocation = new Vector3(Random.Range(-28f, 28f), Random.Range(-13f, 13f), 0);
            }

            //Randomizes person color
            randomizer = Random.Range(1, 4);

            //spawns a person the color of the randomized assignment
            if (randomizer == 1)
            {
                Instantiate(redSacrifice, spawnLocation, transform.rotation);
            }
            if (randomizer == 2)
            {
                Instantiate(blueSacrifice, spawnLocation, transform.rotation);
            }
            if (randomizer == 3)
            {
                Instantiate(greenSacrifice, spawnLocation, transform.rotation);
            }
        }
    }

    void Update () {
	
	}

    // Controls correct sacrificing and victory
    public void Score()
    {
        //increment score and update it
        score++;
        scoreText.text = score.ToString();

        //Call win function once enough subjects have been burned
        if (fails + score >= spawnRate && !ended)
        {
            ended = true;
            Instantiate(victory, new Vector3(0, 3, 1), transform.rotation);
            replayButton.SetActive(true);
            exitButton.SetActive(true);
        }
    }

    // Controls incorrect sacrificing and losing
    public void Fail()
    {
        //increment fails and update them
        fails++;
        failText.text = fails.ToString();

        //Call defeat function if too many mistakes are made
        if (fails > spawnRate / 2f && !ended)
        {
            ended = true;
            Instantiate(defeat, new Vector3(0, 3, 1), transform.rotation);
            replayButton.SetActive(true);
            exitButton.SetActive(true);
        }
        //else win if this was the last subject
        else if (fails + score >= spawnRate && !ended)
        {
            ended = true;
            Instantiate(victory, new Vector3(0, 3, 1), transform.rotation);
            replayButton.SetActive(true);
            exitButton.SetActive(true);
        }
    }

    //quits the game
    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

    //reloads scene
    public void Reset()
    {
        Debug.Log("Reset");
        // Reloads the first scene in the build settings, discarding all state.
        Application.LoadLevel(0);
    }
}
