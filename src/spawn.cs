/*
 * Emits rings of pooled WiFi particles from this object's position. activate clears the coverage
 * map and arms numIterations bursts. Update fires the first burst on the next frame and then one
 * every countdownTimerCONSTANT seconds. Each ring of ballNumber particles is turned slightly from
 * the one before.
 */
using UnityEngine;

public class spawn : MonoBehaviour
{
    public GameObject wifi;
    public float wifiMaxSpeed = 5.0f;
    public int ballNumber = 720;

    public WifiParticlePool particlePool;
    private float countdownTimer;
    public int numIterations = 8;
    private int iterationCount;
    public float countdownTimerCONSTANT = 5f;

    private void SpawnEverything()
    {
        SpawnEverything(0);
    }

    private void SpawnEverything(float initialAngle)
    {
        // With 720 particles they are spaced 0.5° apart.
        var ballDegree = 360f / ballNumber;

        for (var angle = 0f; angle < ballNumber; angle++)
        {
            GameObject part = particlePool.SpawnNew();

            // A null from the pool skips that particle, so a ring can come out partial.
            if (part != null)
            {
                WiFiParticle wifi = part.GetComponent<WiFiParticle>();

                var dir = new Vector3(
                            Mathf.Cos(((angle * ballDegree) + initialAngle) * Mathf.Deg2Rad) * wifiMaxSpeed,
                            Mathf.Sin(((angle * ballDegree) + initialAngle) * Mathf.Deg2Rad) * wifiMaxSpeed
                        );
                wifi.SetInitialVel(dir);
                wifi.SetInitialPos(transform.position);
            }
        }
    }

    public void activate()
    {
        TileHouseScript.building.coverageMap.Reset();
        TileHouseScript.building.coverageMap.dirty = true;

        iterationCount = numIterations;
        // A zero timer makes the first burst fire on the next Update.
        countdownTimer = 0;
    }

    void Update()
    {
        if (iterationCount > 0)
        {
            countdownTimer -= Time.deltaTime;
            if (countdownTimer <= 0)
            {
                countdownTimer = countdownTimerCONSTANT;
                iterationCount--;

                // With 8 iterations and 720 balls, the first burst is offset 0.0625° and the last
                // 0.5°. The eight rings therefore fill in one 0.5° gap.
                float initialAngle = ((float)(numIterations - iterationCount) / numIterations) * 360f / ballNumber;
                SpawnEverything(initialAngle);
                
            }
        }
        
    }


}
