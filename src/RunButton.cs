/*
 * Runs one timed signal calculation. It shows an animated "Calculating." message, starts the
 * spawned router's spawn script and locks the router in place. After timeBeforeReset seconds it
 * hides the message, shows the coverage score in the pause display and unlocks the router.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunButton : MonoBehaviour
{

    [SerializeField] private GameObject message;

    public spawn spawnScript;
    /// <summary>
    /// Also read by testMusic to fade the music in during a run.
    /// </summary>
    public bool running = false;

    [SerializeField] UnityEngine.UI.Text scoreDisplay;
    [SerializeField] GameObject pauseDisplay;

    [SerializeField] float timeBeforeReset;

    private spawnRouter spawnRouterScript;

    public void setSpawnedObject(GameObject spawnedObject)
    {
        spawnScript = spawnedObject.GetComponent<spawn>();
        spawnRouterScript = spawnedObject.GetComponent<spawnRouter>();
    }

    public void activate()
    {
        // While a run is in progress, extra clicks are ignored until reset clears running.
        if (!running)
        {
            message.GetComponent<UnityEngine.UI.Text>().text = "Calculating.";
            running = true;
            message.SetActive(true);
            message.GetComponent<AnimateText>().startAnimation();

            // setSpawnedObject must have been called first, or spawnScript and spawnRouterScript are
            // null.
            spawnScript.activate();

            spawnRouterScript.canMove = false;
            // Invoke by name calls reset once after the delay.
            Invoke("reset", timeBeforeReset);
        }
        
    }

    void reset()
    {
        message.SetActive(false);
        message.GetComponent<AnimateText>().stopAnimation();
        running = false;

        // Coverage is already a percentage, for example 42.37 becomes "42.3700".
        float percentage = TileHouseScript.building.coverageMap.GetCoverage();
        string setPer = percentage.ToString("F4");

        pauseDisplay.SetActive(true);

        scoreDisplay.text = "Score is " + setPer;

        spawnRouterScript.canMove = true;


    }
}
