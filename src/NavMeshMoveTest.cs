/*
 * Steers this object's NavMeshAgent toward the target object, setting the destination every frame
 * so a moving target is followed.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshMoveTest : MonoBehaviour
{
    public GameObject target;
    private NavMeshAgent agent;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.avoidancePriority = 50;
    }

    void Update()
    {
        if(target != null)
        {
            agent.SetDestination(target.transform.position);
        }
    }
}
