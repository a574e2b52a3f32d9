/*
 * Walks a NavMeshAgent round the points in order and pauses at each one for maxIdleTime seconds
 * with a random idle animation. While it moves, the Animator's Speed_f follows the agent's
 * velocity.
 */
using UnityEngine;
using UnityEngine.AI;

public class PersonPatrol : MonoBehaviour
{
    public Transform[] points;
    private int destPoint = 0;
    private NavMeshAgent agent;
    public Animator animator;
    /// <summary>
    /// Absolute Time.time at which the pause ends, and zero while the agent is walking.
    /// </summary>
    public double idleTime = 0;
    public double maxIdleTime = 5;
    public float agentSpeed = 8f;
    public float agentWalkingSpeed = 2f;

    void Start()
    {
        animator = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        agent.autoBraking = false;
        GotoNextPoint();
    }

    void GotoNextPoint()
    {
        if (points.Length == 0)
        {
            return;
        }

        agent.destination = points[destPoint].position;

        // Wraps the index, so with three points the order is 0, 1, 2, 0.
        destPoint = (destPoint + 1) % points.Length;
        animator.SetInteger("IdleType", 0);
    }

    void Update()
    {
        if (idleTime > 0.0)
        {
            double remainder = idleTime - Time.time;
            if (remainder <= 0.0)
            {
                agent.isStopped = false;
                agent.speed = agentSpeed;
                idleTime = 0;
                GotoNextPoint();
                animator.SetInteger("IdleType", 0);
            }
            animator.SetFloat("Speed_f", 0);
            return;
        }

        // Within half a unit of the target the agent stops and starts a pause; Random.Range with
        // ints excludes 3, so IdleType is 1 or 2.
        if (!agent.pathPending && agent.remainingDistance < 0.5f)
        {
            agent.isStopped = true;
            agent.speed = 0f;
            animator.SetInteger("IdleType", UnityEngine.Random.Range(1, 3));
            animator.SetFloat("Speed_f", 0);
            idleTime = Time.time + maxIdleTime;
        }
        else
        {
            animator.SetInteger("IdleType", 0);
            
            float speed = agent.velocity.magnitude;
            // Speed_f is 0.55 above agentWalkingSpeed and 0.2 at or below it.
            if (speed > agentWalkingSpeed)
            {
                animator.SetFloat("Speed_f", 0.55f);
            }
            else
            {
                animator.SetFloat("Speed_f", 0.2f);
            }
        }
    }
}
