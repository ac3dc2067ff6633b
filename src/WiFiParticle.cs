/*
 * Moves a signal dot in a straight line, fading it over time and passing its position and strength
 * to the building's coverage map on each physics step, then handing it back to its pool at zero
 * strength. A "Reflective" hit turns its direction; a "Regular" hit halves its strength and asks
 * the pool for a copy that leaves along the reflected direction. After a reset, collisions are
 * ignored until the dot leaves a collider or the ignore time runs out.
 */
using UnityEngine;

public class WiFiParticle : MonoBehaviour
{
    public Vector3 MovementDirection = new Vector3(1f, 0f, 0f);

    // The strength of the signal 
    public float strength;

    /// <summary>
    /// Seconds for full strength 1 to fade to 0. For example, 5 gives a loss of 0.2 per second, so
    /// a dot at 0.5 fades out in 2.5 seconds.
    /// </summary>
    private float lastsFor = 5f; // How long the strength lasts

    float ignoreTime = 3f;
    public float ignoreTimeCONSTANT = 0.1f;
    public float lastsForCONSTANT = 5f;

    private CoverageMap coverageMap;

    public WifiParticlePool particlePool;

    public int particlePoolIndex = -1;

    bool inCollision = true;

    bool askedToBeDestroyed = false;

    private Collider2D coll;
    private Rigidbody2D rig;
    private SpriteRenderer rend;
    // Start is called before the first frame update
    void Start()
    {
        coverageMap = TileHouseScript.building.coverageMap;
        coll = GetComponent<Collider2D>();
        rend = GetComponent<SpriteRenderer>();

        // A pool dot is reset by SpawnNew, which then gives it its strength before this first
        // Start; resetting again would put a split copy back to full strength.
        if (particlePool == null)
            Reset();
    }

    /// <summary>
    /// Used by the pool both when a dot is handed out and when it is taken back, so that a reused
    /// dot starts at full strength with a fresh ignore window.
    /// </summary>
    public void Reset() 
    {
        strength = 1.0f;
        lastsFor = lastsForCONSTANT;
        ignoreTime = ignoreTimeCONSTANT;
        inCollision = true;
        askedToBeDestroyed = false;
    }

    void FixedUpdate()
    {
        // The countdown runs only while the window is open. Once it ends, a later split reopens it
        // only until the dot leaves that collider.
        if (inCollision && ignoreTime > 0) {
            ignoreTime -= Time.deltaTime;
            if (ignoreTime <= 0) {
                inCollision = false;
            }
        }

        // Opacity follows strength, so a dot looks weaker as its signal does.
        Color c = rend.color;
        c.a = strength;
        rend.color = c;

        // Strength goes down as the particle moves
        strength -= (1 / lastsFor) * Time.deltaTime; 

        // Moves particle
        transform.position = new Vector3(transform.position.x + MovementDirection.x * Time.deltaTime, 
                                         transform.position.y + MovementDirection.y * Time.deltaTime,
                                         0);
        TileHouseScript.building.coverageMap.StrongestWorldBased(transform.position.x, transform.position.y, strength);
        // Destroys itself when it strength reaches 0
        if (strength <= 0) {
            // The flag makes sure the pool gets this dot back only once per life; Reset clears it.
            if (!askedToBeDestroyed) {
                askedToBeDestroyed = true;
                particlePool.DestroyParticle(gameObject, this);
            } else {
                Debug.Log("Asked to be dstroy");
            }
        }
        
    }

    public void OnCollisionExit2D(Collision2D collision) 
    {
        inCollision = false;
    }

    void OnCollisionEnter2D(Collision2D box)
    {
        if (inCollision) {
            return;
        }

        // The first contact's normal is used by both kinds of hit.
        Vector3 normal = box.contacts[0].normal;

        if (box.gameObject.tag == "Reflective") {
            MovementDirection = Vector3.Reflect(MovementDirection, normal);
        }
        if (box.gameObject.tag == "Regular") {
            inCollision = true;

            // Both dots keep the halved value. For example, 0.8 leaves this dot at 0.4 and gives
            // the copy 0.4.
            strength /= 2;

            // Gives null when the pool has no free dots, and then no copy is made.
            GameObject nextWifiParticle = particlePool.SpawnNew(strength);
            if (nextWifiParticle != null) {
                WiFiParticle wFP = nextWifiParticle.GetComponent<WiFiParticle>();
                
                // Only the copy takes the reflected direction; this dot keeps its own course
                // through the collider.
                wFP.SetInitialVel(Vector3.Reflect(MovementDirection, normal));

                wFP.SetInitialPos(transform.position); 

                wFP.SetInitialStrength(strength); 
            } else {
                print("OH boy");
            }
        }
    }

    public void SetInitialVel(Vector3 newMovementDirection) {
        MovementDirection = newMovementDirection;
    }
    public void SetInitialPos(Vector3 newPos) {
        transform.position = newPos;
    }
    public void SetInitialStrength(float newStrength) {
        strength = newStrength;
    }

    public void IgnoreCollision() {
    }


}
