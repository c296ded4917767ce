/*
 * Declares the pursuer's state set and speed settings, caches its NavMeshAgent and AudioSource in
 * Awake, and plays a footstep clip each time OnFootstep is called.
 */
using UnityEngine;
using UnityEngine.AI;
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
    /// Only OnFootstep below uses any of these members; the state and speed values are used by
    /// nothing in this class.
    /// </summary>
    [Header("State Settings")]
    public KillerState currentState;
    public float roamSpeed = 1.5f;
    public float chaseSpeed = 3f;
    public float attackDistance = 2f;
    public float loseSightTime = 2f;

    [Header("Other Stuff")]
    public AudioClip footstepSound;

    NavMeshAgent agent;
    AudioSource source;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        source = GetComponent<AudioSource>();
    }

    public void OnFootstep()
    {
        source.PlayOneShot(footstepSound);
    }
}
