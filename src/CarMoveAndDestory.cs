/*
 * Moves a car along a PathManager's waypoints with a NavMeshAgent. When damage empties its health,
 * it reports the kill, hands the car to physics with a push and removes it. MoveCar starts the
 * route, Update advances waypoints and damageHit drives destruction.
 */
using UnityEngine;
using UnityEngine.AI;

public class CarMoveAndDestory : MonoBehaviour
{
    public PathManager path;
    public int currentPoint = 0;
    public int totalPoints;

    NavMeshAgent agent;
    public bool moveOnPath;
    public float destoryForce;
    public GameObject destoryParticle;

    public bool dead;
    public float Health = 50f;
    public float currentHealth = 50f;

    // Use this for initialization
    void Start()
    {

        agent = gameObject.GetComponent<NavMeshAgent>();
        if (path)
        {
            currentPoint = 0;
            totalPoints = path.waypoints.Length;
        }
    }

    void Update()
    {
        // Advances only once per arrival, because the flag is cleared before the index moves and
        // setDestination sets it again. With a stopping distance of 0.5, the next waypoint is
        // chosen below 1.5 units remaining. The index is incremented first, so the first target
        // set here is index 1 unless the path has a single waypoint.
        if (moveOnPath && agent.remainingDistance < agent.stoppingDistance + 1f)
        {
            print("next");
            moveOnPath = false;
            currentPoint++;
            setDestination();

        }
        // Takes the car's full health, so it is destroyed as a reported kill.
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            damageHit(Health);
            print("destory");
        }
    }

    public void MoveCar()
    {
        moveOnPath = true;
    }
    void setDestination()
    {
        // Past the last waypoint the index wraps to 0, and the agent is stopped before the
        // destination is set.
        if (currentPoint >= totalPoints)
        {
            currentPoint = 0;
            agent.Stop();
        }
        agent.SetDestination(path.waypoints[currentPoint].position);
        moveOnPath = true;
    }

    void CarDestroy()
    {

        if (!gameObject.GetComponent<Rigidbody>())
        {
            gameObject.AddComponent<Rigidbody>();
        }
        // The agent is disabled so the Rigidbody, not navigation, moves the car. The particle is
        // parented so it goes with the car when the car is destroyed after 2 seconds.
        agent.enabled = false;
        GameObject particle = Instantiate(destoryParticle, transform.position, destoryParticle.transform.rotation);
        particle.transform.parent = transform;
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if (rb)
        {
            Vector3 force = new Vector3(1, 1f, 1);
            rb.mass = 300;
            rb.AddForce(force * destoryForce, ForceMode.VelocityChange);
            rb.AddTorque(new Vector3(0f, 1, 1) * destoryForce, ForceMode.VelocityChange);

        }
        Destroy(gameObject, 2f);
    }




    public void damageHit(float dmg)
    {
        if (dmg.Equals(10f))
        {
            FindObjectOfType<GamePlayController>().ShowMessage("Grenade", "Use Grenade and destroy Enemy car ");
        }
        currentHealth -= dmg;
        // The dead flag makes EnemyDie and CarDestroy run once, even if more hits arrive during
        // the 2-second delay before removal.
        if (currentHealth <= 0f && !dead)
        {
            currentHealth = 0;
            dead = true;
            moveOnPath = false;
            FindObjectOfType<KS_GamePlayController>().EnemyDie();
            CarDestroy();
        }
    }
}
