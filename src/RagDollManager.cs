/*
 * Removes this ragdoll object after destroyTime seconds when isDestroy is set, and removes any
 * BoxCollider after one second.
 */
using UnityEngine;

public class RagDollManager : MonoBehaviour
{
    public bool isDestroy = true;
    public float destroyTime = 5f;

    void Start()
    {
       if(isDestroy)
        Destroy(gameObject, destroyTime);

        if (gameObject.GetComponent<BoxCollider>())
            Destroy(gameObject.GetComponent<BoxCollider>(), 1f);
    }


}
