/*
 * Moves an NPC between spawn and despawn points by warping its NavMesh agent. It also turns the
 * NPC over several frames, either toward the player or back to its starting facing.
 * SetFacingPlayer picks the target and restarts the turn, and Update keeps turning until
 * FaceDirection reports done.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCController : MonoBehaviour
{
    [Header("NPC Parameters")]
    public float walkSpeed;
    public Transform despawnPoint;
    public string animBoolName;

    private NavMeshAgent agent;
    private GameObject player;
    private Vector3 defaultForward;
    private bool facingPlayer;
    private bool faceComplete;

    private Animator anim;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player");
        // Captured once, so the default facing is the one the NPC had when it awoke.
        defaultForward = transform.forward;

        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (!faceComplete)
        {
            if (facingPlayer)
            {
                faceComplete =
                    FaceDirection(player.transform.position - transform.position);
            }
            else
            {
                faceComplete =
                    FaceDirection(defaultForward);
            }
        }
    }

    void Teleport(Transform tp)
    {
        agent.Warp(tp.position);
    }

    public void Spawn(Transform spawnPoint)
    {
        Teleport(spawnPoint);
    }

    public void Despawn()
    {
        Teleport(despawnPoint);
    }

    public void SetFacingPlayer(bool value)
    {
        facingPlayer = value;
        faceComplete = false;   // reset every time
        // The animation bool is the inverse of facing, so it is true only while the NPC is not
        // facing the player.
        anim.SetBool(animBoolName, !value);
    }

    bool FaceDirection(Vector3 direction)
    {
        // A near-zero direction, such as the player standing at the NPC's position, counts as
        // done.
        if (direction.sqrMagnitude < 0.0001f)
            return true;

        direction.y = 0f;
        Quaternion targetRot = Quaternion.LookRotation(direction);

        if (Quaternion.Angle(transform.rotation, targetRot) < 0.1f)
            return true;

        // Each frame covers 5*deltaTime of the remaining angle, about 8 percent at 60 frames per
        // second. The turn slows near the target and stops under 0.1 degrees.
        transform.rotation = Quaternion.Slerp(
            transform.rotation,
            targetRot,
            5f * Time.deltaTime
        );

        return false;
    }
}
