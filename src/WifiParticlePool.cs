/*
 * Creates a fixed set of particle objects once at Start, then hands them out and takes them back
 * without creating more. Free objects form a stack in inactiveParticles, with numInactive as its
 * top. Objects in use are packed at the front of activeParticles, and each one stores its slot in
 * particlePoolIndex. Start has to run before SpawnNew is called.
 */
using UnityEngine;

public class WifiParticlePool : MonoBehaviour
{
    public GameObject particlePrefab;

    private GameObject[] activeParticles;
    private GameObject[] inactiveParticles;

    private int numActive;
    private int numInactive;

    public int numberPrespawn = 1000;

    // Start is called before the first frame update
    void Start()
    {
        activeParticles = new GameObject[numberPrespawn];
        inactiveParticles = new GameObject[numberPrespawn];
        SpawnPrespawn();
    }

    void SpawnPrespawn() {
        Debug.Log("Spawning a ton");
        for (int i = 0; i < numberPrespawn; i++) {
            GameObject currentParticle = Instantiate(particlePrefab);
            WiFiParticle wFPScript = currentParticle.GetComponent<WiFiParticle>();

            wFPScript.particlePool = this;

            currentParticle.SetActive(false);
            inactiveParticles[i] = currentParticle;
        } 
        
        numInactive = numberPrespawn;
    }

    /// <summary>
    /// A dot spawned with no argument starts at full strength 1.
    /// </summary>
    public GameObject SpawnNew() {
        return SpawnNew(1);
    }

    public GameObject SpawnNew(float strength) {
        // Only take from the stack if there are inactive

        if (numInactive > 0) {
            
            // Takes the top of the free stack.
            numInactive--;

            GameObject particleObject = inactiveParticles[numInactive];
            
            WiFiParticle wifiParticle = particleObject.GetComponent<WiFiParticle>();
            // Reset runs before the strength below is set, so the given strength replaces Reset's
            // 1.0.
            wifiParticle.Reset();
            
            particleObject.SetActive(true);

            inactiveParticles[numInactive] = null;

            activeParticles[numActive] = particleObject;
            // The stored slot is what DestroyParticle uses later to find this object.
            wifiParticle.particlePoolIndex = numActive;
            wifiParticle.particlePool = this;
            wifiParticle.SetInitialStrength(strength);
            numActive++;

            return particleObject;

        }

        return null;
    }

    public void DestroyParticle(GameObject go, WiFiParticle particle) {
        particle.Reset();
        int index = particle.particlePoolIndex;
        particle.particlePool = this;

        if (activeParticles[index] != go) {
            Debug.LogError("SDFLKJSDLKFJSLKDFJLSKDJFLKSJDFLKSJDFLKSJDFL");
        }

        // Moves the last active object into the freed slot and corrects its index. For example,
        // with [A,B,C] and A at slot 0 returned, C moves to slot 0 and the list becomes [C,B].
        if (numActive > 1) {
            activeParticles[index] = activeParticles[numActive - 1];
            activeParticles[index].GetComponent<WiFiParticle>().particlePoolIndex = index;
            activeParticles[numActive - 1] = null;
        }

        if (numInactive < 0) {
            Debug.Log(numInactive);
        }
        if (numInactive >= numberPrespawn) {
            Debug.Log(numInactive);
        }

        try {
            // Puts the returned object back on top of the free stack.
            inactiveParticles[numInactive] = go;
        } catch (System.Exception) {
            Debug.Log("Happened");
            Debug.Log(numInactive);
        }
        numActive--;
        numInactive++;
        
        
        // Deactivating stops the object's FixedUpdate and collisions until it is spawned again.
        go.SetActive(false);

    }

}
