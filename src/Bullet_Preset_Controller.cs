/*
 * Moves a projectile forward while a ray cast ahead of it decides when to slow game time and steer
 * a follow camera. The first hit on an object tagged Body, Head or Legs freezes the hit distance
 * in Distance and drops time scale to 0.05. Later frames compare the current hit distance with
 * that value, speeding time up in the middle stretch and slowing it in the last quarter. On
 * collision the projectile stops, detaches the camera and starts DestroyBullet, which restores
 * normal time and removes both objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Bullet_Preset_Controller : MonoBehaviour
{
    public GameObject Cam;
    public GameObject ChildBullet;
    public GameObject Explosion;
    public GameObject[] Extras;

    public bool StartCam;
    public bool CamCheck = true;
    public bool StopMovement = true;
    public bool Rush;

    private float Distance;
    /// <summary>
    /// Set once in Start; the int Random.Range excludes its upper bound, so it is 0, 1 or 2, one
    /// per camera drift case below.
    /// </summary>
    private int Hit_Effect;
    private RaycastHit Hit;
    private bool Cam_Move_Check;

    private void Awake()
    {

    }

    void Start()
    {
        StartCoroutine(Bullet_Rush());
        Hit_Effect = Random.Range(0, 3);
    }

    IEnumerator Bullet_Rush()
    {
        yield return new WaitForSeconds(.1f);
        Rush = true;
    }

    void Update()
    {
        // The ray starts at the local position but points along world forward, not along the
        // bullet's own facing.
        if (Physics.Raycast(transform.localPosition, Vector3.forward, out Hit))
        {
            Debug.DrawLine(transform.localPosition, Hit.transform.position);
            print(Hit.collider.gameObject.name);

            // Once slow motion has started, Distance and the time scale are left to the zones below.
            if (!StartCam)
            {
                Distance = Hit.distance;
            }

            if (Hit.collider.gameObject.tag == "Body" || Hit.collider.gameObject.tag == "Head" || Hit.collider.gameObject.tag == "Legs")
            {
                if (!StartCam)
                {
                    Time.timeScale = 0.05f;
                }
                StartCam = true;
            }
            else
            {
                Cam.SetActive(false);
                // Runs on every frame whose ray hits something not tagged for slow motion, each
                // call scheduling another destroy.
                Destroy(gameObject, 5f);
            }
        }

        if (StartCam)
        {
            if (Physics.Raycast(transform.position, Vector3.forward, out Hit))
            {
                // With Distance 100, hits between 25 and 95 units ease time back toward normal by
                // 0.025 per frame; hits beyond 95 change nothing.
                if (Hit.distance < Distance * 95 / 100 && Hit.distance > Distance * 25 / 100)
                {
                    if (Time.timeScale < 1)
                    {
                        Time.timeScale += 0.025f;
                    }

                    Cam.GetComponent<MotionBlur>().enabled = true;
                }
                else
                {
                    // Last quarter of the approach: time slows again, stopping near 0.075, while
                    // the camera turns to the target and drifts.
                    if (Hit.distance < Distance * 25 / 100)
                    {
                        Rush = false;

                        if (StopMovement && Time.timeScale > 0.075f)
                        {
                            Time.timeScale -= 0.05f;
                        }

                        Cam.GetComponent<MotionBlur>().enabled = false;

                        Cam.transform.LookAt(Hit.collider.gameObject.transform.position);

                        if (!Cam_Move_Check)
                        {
                            Cam.transform.Translate(Vector3.back * 3.5f * Time.deltaTime);
                            Cam_Move_Check = true;
                        }

                        if (StopMovement)
                        {
                            switch (Hit_Effect)
                            {
                                case 0:
                                    Cam.transform.Translate(Vector3.left * 5.5f * Time.deltaTime);
                                    break;
                                case 1:
                                    Cam.transform.Translate(Vector3.right * 5.5f * Time.deltaTime);
                                    break;
                                case 2:
                                    Cam.transform.Translate(Vector3.up * 2f * Time.deltaTime);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        if (StopMovement)
        {
            // Speed is half the frozen Distance per scaled second, so Distance 100 gives 50 units
            // per second, further slowed by timeScale.
            transform.Translate(Vector3.forward * Time.deltaTime * (Distance * 50 / 100));
			ChildBullet.transform.Rotate(0f, 0f, -25f);
        }
    }

    public IEnumerator DestroyBullet()
    {
        // WaitForSeconds counts scaled time, so with timeScale 0.5 set on impact this lasts 8 real
        // seconds.
        yield return new WaitForSeconds(4);
        Time.timeScale = 1;
        Destroy(gameObject);
        Destroy(Cam);
    }

    private void OnCollisionEnter(Collision collision)
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
        Explosion.SetActive(true);
        ChildBullet.GetComponent<MeshRenderer>().enabled = false;
        // Clearing StopMovement halts the forward motion, the spin and the camera drift in Update.
        StopMovement = false;
        // The camera stops following the bullet from here on.
        Cam.transform.parent = null;
        StartCoroutine(DestroyBullet());

        print(collision.gameObject.tag);
        
        for (int i = 0; i <= Extras.Length - 1; i++)
        {
            Extras[i].SetActive(false);
        }

        if (StartCam)
        {
            Time.timeScale = 0.5f;
        }
    }

    
}
