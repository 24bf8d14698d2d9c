/*
 * Walks an animated enemy around PathManager waypoints in an endless loop and updates a health bar
 * on each hit. When health runs out it plays a death animation, reports the kill to
 * KS_GamePlayController and removes the enemy. Only the Simple type starts walking on its own in
 * Start.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class EnemyAIController : MonoBehaviour
{
    public enum EnemyType
    {
        None,
        Simple,

    }

    public EnemyType enemyType;

    public PathManager path;
    public int currentIndex = 0;
    public int totalIndexs;

    NavMeshAgent agent;
    Animator anim;

    KS_GamePlayController levelManager;

    bool moveOnPath;
    public Image HealthBar;
    public bool dead;
    public float Health = 50f;
    public float currentHealth = 50f;
    // Use this for initialization
    void Start()
    {
       
        if (path)
        {

            totalIndexs = path.waypoints.Length;
            currentIndex = 0;
        }
        
        agent = gameObject.GetComponent<NavMeshAgent>();
        anim = gameObject.GetComponent<Animator>();
        levelManager = FindObjectOfType<KS_GamePlayController>();
        if (enemyType.Equals(EnemyType.Simple))
        {
            SimpleEnemy();
        }


    }

    void Update()
    {
        // Below stoppingDistance + 1 the index moves on once, and setDestination then sets the
        // flag again for the next waypoint.
        if (moveOnPath && agent.remainingDistance < agent.stoppingDistance + 1f)
        {
            print("next");
            moveOnPath = false;
            currentIndex++;
            setDestination();
        }
    }


    private void SimpleEnemy()
    {
        
        setDestination();
        print("enemy move");
    }
    void setDestination()
    {
        // Wraps to 0 so the route repeats indefinitely.
        if (currentIndex >= totalIndexs)
        {
            currentIndex = 0;
        }
        anim.SetBool("Walk", true);
        agent.Resume();
        agent.SetDestination(path.waypoints[currentIndex].position);
        print("navemesh has path :" + agent.hasPath);
        moveOnPath = true;
    }

    public void damageHit(float dmg)
    {
        
            anim.SetTrigger("HitTrg");
         currentHealth -= dmg;
        // The fill is the remaining fraction: 20 damage from 50 leaves 30, a fill of 0.6.
        HealthBar.fillAmount = currentHealth / Health;
        if (currentHealth <= 0f && !dead)
        {
            currentHealth = 0;
            HealthBar.fillAmount =  0f;
            dead = true;
            moveOnPath = false;
            agent.Stop();
            Dead();
        }
    }
    public void Dead()
    {
        anim.SetTrigger("Death");
        levelManager.EnemyDie();
        Destroy(gameObject, 3f);
    }

}
