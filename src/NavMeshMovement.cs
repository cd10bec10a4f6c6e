/*
 * Each frame, aims the attached NavMeshAgent at the target; Start must run before Update.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshMovement : MonoBehaviour {

    public Transform target;
    NavMeshAgent agent;

	void Start () {
        agent = GetComponent<NavMeshAgent>();
	}

	void Update () {
        agent.destination = target.position;
	}
}
