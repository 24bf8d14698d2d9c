using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Commando dropped by a helicopter: once dropped it walks to AlertPos.
/// </summary>
public class SkyDiver : MonoBehaviour
{
    public Transform AlertPos;

    void Start()
    {
        GetComponent<NavMeshAgent>().SetDestination(AlertPos.position);
    }
}
