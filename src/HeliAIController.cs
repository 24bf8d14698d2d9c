/*
 * Drives a helicopter along a path through a hoMove component. Each time HeliHoMovePoint is
 * called, it carries out its task: dropping one sky-diver commando or firing at the player or a
 * city target. ApplyDamage drains engine power and shows a power bar that hides five seconds after
 * the latest hit. At zero power it turns the helicopter into a falling physics body, reports it to
 * KS_GamePlayController by destroy type and removes it. Awake fills the engine power and finds the
 * level objects that firing and damage handling rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HeliAIController : MonoBehaviour
{
    public PathManager path;
    hoMove _hoMove;
   
    public float delayTime;
    public bool startMove;
    public Transform playerTarget;
    public Transform cityTarget;

    public Engine engine;
   [HideInInspector]
    public InputControl inputController;
    [HideInInspector]
    public KS_GamePlayController levelManager;
    public FireGameObject fire;
    public HeliTask heliTask;
    public HeliDestroyType heliDestroyType;
    public SkyDivers[] skyDivers;
    public int totalSkyDivers, currentSkyDiver;
    Coroutine powerBarRoutine;
    private void Awake()
    {
        engine.currentPower = engine.power;
        inputController = FindObjectOfType<InputControl>();
        levelManager = FindObjectOfType<KS_GamePlayController>();
    }
    Vector3 GetTargetPos()
    {
        // The player is preferred within fire range, then the city target. Vector3.one is returned
        // when neither applies, and Fire treats it as no target. playerTarget is also set here and
        // later used for aiming.
        if (Vector3.Distance(inputController.gameObject.transform.position, transform.position) < fire.range)
        {
            playerTarget = inputController.gameObject.transform;
            return playerTarget.position;
        }
        else if (cityTarget)
        {
            playerTarget = cityTarget;
            return playerTarget.position;
        }
        print("Return vector3.one");
        return Vector3.one;
    }
    // Use this for initialization
    void Start()
    {
        _hoMove = gameObject.GetComponent<hoMove>();
        totalSkyDivers = skyDivers.Length;

        if (startMove)
        {
            StartHeli();
        }
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            ThrowSkyDiverCommado();
        }
    }
    public void ApplyDamage(float damage)
    {
        // Helicopters of destroy type None ignore all damage and never show the power bar.
        if (heliDestroyType.Equals(HeliDestroyType.None))
            return;
        print("Damage");
        engine.powerBar.gameObject.transform.parent.gameObject.SetActive(true);
        engine.powerBar.gameObject.transform.parent.gameObject.transform.LookAt(Camera.main.gameObject.transform);
      
        engine.currentPower -= damage;
        engine.powerBar.fillAmount = engine.currentPower / engine.power;
        // isDestory keeps the destruction below to a single run. It also stops firing in _FireWait
        // and task handling in HeliHoMovePoint.
        if (engine.currentPower <= 0f && !engine.isDestory)
        {
            engine.isDestory = true;
            _hoMove.Stop();
            Rigidbody rb = _hoMove.gameObject.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.constraints = RigidbodyConstraints.None;
            // Removing hoMove and freeing the Rigidbody lets gravity take over the falling
            // helicopter.
            Destroy(_hoMove);
            GameObject fireparticle = Instantiate(engine.fireParticle, gameObject.transform.position, Quaternion.identity);
            fireparticle.transform.position = new Vector3(fireparticle.transform.position.x, fireparticle.transform.position.y + 0.5f, fireparticle.transform.position.z);
            fireparticle.transform.parent = gameObject.transform;

            if (heliDestroyType.Equals(HeliDestroyType.EnemiesType))
            {
                levelManager.EnemyDie();

            }
            else if (heliDestroyType.Equals(HeliDestroyType.SpecialType))
            {
                levelManager.HeliDestroy();
            }
            Destroy(gameObject, 3f);
        }
        // Restarting the coroutine on each hit extends the display: hits at 0 and 3 seconds hide
        // the bar at 8 seconds.
        if (powerBarRoutine != null)
            StopCoroutine(powerBarRoutine);
        powerBarRoutine = StartCoroutine(PowerBar());
    }

    IEnumerator PowerBar()
    {
        yield return new WaitForSeconds(5f);
        engine.powerBar.gameObject.transform.parent.gameObject.SetActive(false);
        StopCoroutine(PowerBar());
    }
    void StartHeli()
    {
        _hoMove.SetPath(path);
        _hoMove.StartMove();
        if(heliTask.Equals(HeliTask.Fire))
            for (int i = 0; i < path.waypoints.Length; i++)
            {
               // Each waypoint gets a random pause between a fifth of delayTime and delayTime, for
               // example 2 to 10 seconds for a delayTime of 10.
               _hoMove.StopAtPoint[i] = Random.Range(delayTime/5f,delayTime);
            }

    }

    void Fire()
    {
        if (GetTargetPos() == Vector3.one)
            return;

        fire.firePoint.transform.LookAt(playerTarget);
        var ray = new Ray(fire.firePoint.transform.position, fire.firePoint.transform.forward);
        Debug.DrawLine(fire.firePoint.transform.position, fire.firePoint.transform.forward, Color.red);
        RaycastHit hit;
        // A bullet spawns only when the ray, within range, first hits a collider tagged Player or
        // NPC, so any other collider in between blocks the shot.
        if (Physics.Raycast(ray, out hit, fire.range))
        {
            Debug.DrawLine(fire.firePoint.transform.position, hit.point, Color.green);
            if (hit.collider.tag.Equals("Player")||hit.collider.tag.Equals("NPC"))
            {
                GameObject bullet = Instantiate(fire.bulletPrefab, fire.firePoint.transform.position, fire.firePoint.transform.rotation);
                bullet.transform.LookAt(playerTarget);
            }

        }



    }
    void FireWait(float timeSecond)
    {
        StopCoroutine("_FireWait");
        StartCoroutine(_FireWait(timeSecond));
    }
    IEnumerator _FireWait(float time)
    {
        yield return new WaitForSeconds(time);
        if (!engine.isDestory)
        {
            Fire();
            print("time:" + time);
        }
        StopCoroutine("_FireWait");

    }
    public void HeliHoMovePoint()
    {
        if (engine.isDestory)
            return;

        if (heliTask.Equals(HeliTask.SkyDivers))
        {
            ThrowSkyDiverCommado();
        }
        else if (heliTask.Equals(HeliTask.Fire))
        {
            FireWait(0f);

        }else if (heliTask.Equals(HeliTask.None))
        {



        }
    }
    void ThrowSkyDiverCommado()
    {
        
        // At most one commando drops per call, and none once the number dropped reaches the number
        // of entries.
        if (currentSkyDiver >= totalSkyDivers)
            return;
        for(int i = 0; i < totalSkyDivers; i++)
        {
            if (!skyDivers[i].CommandoEnmey.Equals(null) && skyDivers[i].LeveLEnemiesGroup.activeInHierarchy &&
                !skyDivers[i].CommandoEnmey.activeInHierarchy)
            {
                // If the current hoMove point is listed as a no-drop point for the first eligible
                // entry, the whole call returns without trying later entries.
                foreach (int m in skyDivers[i].hoMoveNotDropPoint)
                {
                    if (m.Equals(_hoMove.currentPoint))
                    {
                        return;
                    }
                }
                print("Sky diver index :" + i);
                GameObject commado = skyDivers[i].CommandoEnmey;
                commado.SetActive(true);
                // Unparenting keeps the commando from moving with the helicopter after it is
                // released.
                commado.transform.parent = null;
                commado.GetComponent<SkyDiver>().AlertPos = skyDivers[i].AlertPos;
                currentSkyDiver++;
                if (heliDestroyType.Equals(HeliDestroyType.SpecialType))
                {

                    FindObjectOfType<GamePlayController>().ShowMessage("Destroy Heli", "Use Rocket Launcher  and destroy Helicopter");
                }
                return;
            }

        }


    }
    [System.Serializable]
   public class Engine
    {
        public bool isDestory;
        /// <summary>
        /// power is the full value restored in Awake. currentPower falls with damage, and the bar
        /// fill is their ratio.
        /// </summary>
        public float power;
        public float currentPower;
        public Image powerBar;
        public GameObject fireParticle;

    }
    [System.Serializable]
    public class FireGameObject
    {
        public GameObject bulletPrefab;
        public GameObject firePoint;
        public float range;
    }
    [System.Serializable]
    public class SkyDivers
    {
        public string name = "Commando Sky Diver";
        public GameObject CommandoEnmey;   
        public GameObject LeveLEnemiesGroup;
        public Transform AlertPos;
        /// <summary>
        /// Indices of hoMove points where this commando is not dropped.
        /// </summary>
        public int[] hoMoveNotDropPoint;
    }
    public enum HeliDestroyType
    {
        None, SpecialType, EnemiesType
    }
    public enum HeliTask
    {
        SkyDivers, Fire,None
    }
}
