/*
 * Declares the pursuer's state set and speed settings, caches its NavMeshAgent and AudioSource in
 * Awake, and plays a footstep clip each time OnFootstep is called. WalkTo sends it to a point at
 * roamSpeed and invokes an event on arrival, in any state. Update runs the states: Despawned (out
 * of play, see KillerDead) and Attacking do nothing; Roaming starts Chasing once CanSeePlayer;
 * Chasing follows the player at chaseSpeed, goes back to Roaming after losing sight for
 * loseSightTime, and within attackDistance deals the player's full health and turns to Attacking.
 * On GameManager.RespawnKiller it warps back to where it started, roams again and lets ChaseMusic
 * play again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;

public class HotelKiller : MonoBehaviour
{
    public enum KillerState
    {
        Despawned,
        Roaming,
        Chasing,
        Attacking
    }
    /// <summary>
    /// Update acts on currentState; WalkTo and Roaming use roamSpeed, Chasing uses chaseSpeed,
    /// attackDistance and loseSightTime.
    /// </summary>
    [Header("State Settings")]
    public KillerState currentState;
    public float roamSpeed = 1.5f;
    public float chaseSpeed = 3f;
    public float attackDistance = 2f;
    public float loseSightTime = 2f;

    [Header("Sight")]
    public float viewDistance = 15f;
    /// <summary>
    /// The whole cone, centred on its forward: 120 sees up to 60 degrees to either side.
    /// </summary>
    public float viewAngle = 120f;
    public float eyeHeight = 1.6f;

    [Header("Other Stuff")]
    public AudioClip footstepSound;

    NavMeshAgent agent;
    AudioSource source;

    public static HotelKiller instance;

    Transform player;
    Vector3 startPosition;
    float lostSightTimer;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        source = GetComponent<AudioSource>();
        instance = this;
        startPosition = transform.position;
    }

    private void Start()
    {
        player = FirstPersonController.instance.transform;
    }

    private void OnEnable()
    {
        GameManager.RespawnKiller += Respawn;
    }

    private void OnDisable()
    {
        GameManager.RespawnKiller -= Respawn;
    }

    private void Update()
    {
        if (currentState == KillerState.Roaming)
        {
            if (CanSeePlayer())
            {
                currentState = KillerState.Chasing;
                lostSightTimer = 0f;
            }
        }
        else if (currentState == KillerState.Chasing)
        {
            agent.speed = chaseSpeed;
            agent.SetDestination(player.position);

            if (CanSeePlayer())
                lostSightTimer = 0f;
            else
                lostSightTimer += Time.deltaTime;

            if (Vector3.Distance(transform.position, player.position) <= attackDistance)
            {
                currentState = KillerState.Attacking;
                FirstPersonController.instance.TakeDamage(FirstPersonController.instance.maxHealth);
            }
            else if (lostSightTimer >= loseSightTime)
            {
                currentState = KillerState.Roaming;
                agent.speed = roamSpeed;
            }
        }
    }

    public void WalkTo(Transform point, UnityEvent onReached)
    {
        StartCoroutine(WalkRoutine(point, onReached));
    }

    IEnumerator WalkRoutine(Transform point, UnityEvent onReached)
    {
        agent.speed = roamSpeed;
        agent.SetDestination(point.position);
        // One frame for the agent to take up the new destination before its distance is read.
        yield return null;
        yield return new WaitUntil(() => agent.remainingDistance <= agent.stoppingDistance);
        onReached?.Invoke();
    }

    public bool CanSeePlayer()
    {
        Vector3 eye = transform.position + Vector3.up * eyeHeight;
        Vector3 toPlayer = player.position - eye;

        if (toPlayer.magnitude > viewDistance || Vector3.Angle(transform.forward, toPlayer) > viewAngle * 0.5f)
            return false;

        // Seen only when the first solid collider on the ray is the player's own.
        RaycastHit hit;
        return Physics.Raycast(eye, toPlayer.normalized, out hit, viewDistance, ~0, QueryTriggerInteraction.Ignore)
            && hit.transform == player;
    }

    public bool KillerDead()
    {
        return currentState == KillerState.Despawned;
    }

    void Respawn()
    {
        // The destination is reset too, so the agent stays at its start instead of heading back.
        agent.Warp(startPosition);
        agent.SetDestination(startPosition);
        agent.speed = roamSpeed;
        currentState = KillerState.Roaming;
        if (ChaseMusic.instance) ChaseMusic.instance.canPlay = true;
    }

    public void OnFootstep()
    {
        source.PlayOneShot(footstepSound);
    }
}
