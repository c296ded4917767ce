/*
 * The player's body on the object tagged "Player", with a CharacterController and a child camera.
 * Each frame while enabled it turns the body (yaw) and the camera (pitch, clamped) from the mouse,
 * walks on the ground plane relative to its facing from the movement axes, sprints while the
 * sprint key is held and stamina lasts, and casts the interaction ray from the camera: the prompt
 * is cleared, then an Interactable within reach is focused (its OnFocus may show the prompt) and
 * used on the interact key. Stamina (100 at most) drains while the sprint key is held in motion,
 * so at 0 the player walks, and refills once the key is released or the player stops; every
 * change is raised through OnStaminaChange. Start locks and hides the cursor for play.
 * TakeDamage lowers health and raises OnDamage; at 0 or below, health is refilled and OnRespawn
 * is raised for GameManager to move the player. While the component is disabled
 * (PlayerControllerManager) none of the per-frame work runs.
 */
using System;
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    [Header("Movement")]
    public float walkSpeed = 3f;
    public float sprintSpeed = 6f;
    public KeyCode sprintKey = KeyCode.LeftShift;

    [Header("Stamina")]
    public float staminaDrain = 20f;
    public float staminaRegen = 10f;

    [Header("Look")]
    public Camera playerCamera;
    public float sensitivity = 2f;
    public float maxLookAngle = 80f;

    [Header("Interaction")]
    public float interactDistance = 3f;
    public KeyCode interactKey = KeyCode.E;

    [Header("Health")]
    public float maxHealth = 100f;

    public static FirstPersonController instance;

    public static Action<float> OnStaminaChange;
    public static Action<float> OnDamage;
    public static Action OnRespawn;

    /// <summary>
    /// UI divides stamina by 100 for its bar, so the maximum is fixed.
    /// </summary>
    const float maxStamina = 100f;

    CharacterController controller;
    float currentStamina;
    float currentHealth;

    /// <summary>
    /// Yaw turns the body from the facing it had at Awake; pitch tilts the camera.
    /// </summary>
    Quaternion startRotation;
    float yaw;
    float pitch;

    void Awake()
    {
        instance = this;
        controller = GetComponent<CharacterController>();
        startRotation = transform.rotation;
        currentStamina = maxStamina;
        currentHealth = maxHealth;
    }

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        Look();
        Move();
        Interact();
    }

    void Look()
    {
        yaw += Input.GetAxis("Mouse X") * sensitivity;
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * sensitivity, -maxLookAngle, maxLookAngle);

        transform.rotation = startRotation * Quaternion.Euler(0f, yaw, 0f);
        playerCamera.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }

    void Move()
    {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        Vector3 direction = transform.right * x + transform.forward * z;
        // Diagonal input is no faster than straight input.
        if (direction.magnitude > 1f)
            direction = direction.normalized;

        bool sprintHeld = Input.GetKey(sprintKey) && (x != 0f || z != 0f);
        bool sprinting = sprintHeld && currentStamina > 0f;

        controller.Move(direction * (sprinting ? sprintSpeed : walkSpeed) * Time.deltaTime);

        float stamina = currentStamina + (sprintHeld ? -staminaDrain : staminaRegen) * Time.deltaTime;
        stamina = Mathf.Clamp(stamina, 0f, maxStamina);
        if (stamina != currentStamina)
        {
            currentStamina = stamina;
            OnStaminaChange?.Invoke(currentStamina);
        }
    }

    void Interact()
    {
        Interactable target = null;
        RaycastHit hit;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit,
                interactDistance, ~0, QueryTriggerInteraction.Ignore))
            target = hit.collider.gameObject.GetComponent<Interactable>();

        InteractionPrompt.instance.clearPrompt();
        if (target != null)
        {
            target.OnFocus();
            if (Input.GetKeyDown(interactKey))
                target.OnInteract();
        }
    }

    public void ChangeSens(float sens)
    {
        sensitivity = sens;
    }

    public void TakeDamage(float damage)
    {
        currentHealth -= damage;
        // Raised before the refill, so listeners such as ChaseMusic see the lethal value.
        OnDamage?.Invoke(currentHealth);

        if (currentHealth <= 0f)
        {
            currentHealth = maxHealth;
            OnRespawn?.Invoke();
        }
    }
}
