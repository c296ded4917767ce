/*
 * Runs a code keypad that unlocks a linked door. Interacting switches to a dedicated camera, frees
 * the cursor, takes control from the player and marks a cutscene as playing; KeypadButton presses
 * then build a code of at most four digits. Entering the matching code unlocks the door and leaves
 * the keypad view for good, while a wrong code flashes INCORRECT for a second. Escape or Tab
 * leaves the view without unlocking it.
 */
using System.Collections;
using Cinemachine;
using TMPro;
using UnityEngine;

public class KeypadMain : Interactable
{
    [Header("Keypad Parameters")]
    public bool canUse;
    public string unlockCode = "1234";
    /// <summary>
    /// The digits typed so far; AddNumber keeps it to at most four characters.
    /// </summary>
    string inputCode = "";
    public CinemachineVirtualCamera keypadCam;
    public DoorScript unlockDoor;
    public TextMeshPro codeText;

    [Header("Sounds")]
    public AudioClip correctSound;
    public AudioClip wrongSound;
    public AudioClip buttonSound;
    public AudioClip clearSound;

    [Header("Dialogue Parameters")]
    public string[] names;
    public string[] lines;
    public AudioClip[] clips;

    bool active;
    /// <summary>
    /// Set after a correct code; from then on the keypad ignores interaction and hides its prompt.
    /// </summary>
    bool finished;

    Collider collide;
    /// <summary>
    /// Kept so that a new digit, a clear or another entry can stop a pending INCORRECT reset before
    /// it overwrites the display.
    /// </summary>
    Coroutine incorrectCoroutine;

    private void Start()
    {
        collide = GetComponent<Collider>();
    }

    private void Update()
    {
        if (active)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab))
            {
                Return();
            }
        }
    }

    public override void OnInteract()
    {
        if (!finished)
        {
            if (canUse)
            {
                active = true;
                // A priority of 100 puts the keypad camera above the other virtual cameras;
                // setting it back to 0 returns the view.
                keypadCam.Priority = 100;
                PlayerControllerManager.instance.DisablePlayerScript();
                UI.instance.ChangeInventoryObject(unlockDoor.gameObject);
                GameManager.instance.cutscenePlaying = true;
                // The keypad's own collider stays off while the keypad is active and comes back on
                // when the player leaves.
                collide.enabled = false;
                // The cursor is freed so the KeypadButton colliders can receive OnMouseDown.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else
                DialogueManager.instance.StartDialogue(names, lines, clips);
        }
    }

    public override void OnFocus()
    {
        if (!finished)
            InteractionPrompt.instance.interactPrompt();
        else
            InteractionPrompt.instance.clearPrompt();
    }


    public void AddNumber(int number)
    {
        if (inputCode.Length < 4)
        {
            // Stopping the timed reset keeps it from replacing the new digits with the old buffer
            // a second later.
            if (incorrectCoroutine != null)
                StopCoroutine(incorrectCoroutine);
            
            AudioSource.PlayClipAtPoint(buttonSound, transform.position);

            inputCode += number.ToString();
            codeText.text = inputCode;
        }
    }

    public void ClearCode()
    {
        if (incorrectCoroutine != null)
            StopCoroutine(incorrectCoroutine);
        

        inputCode = "";
        codeText.text = inputCode;

        AudioSource.PlayClipAtPoint(clearSound, transform.position);
    }

    public void EnterCode()
    {
        // A plain string comparison; because input stops at four digits, the default "1234" is
        // entered with exactly four presses.
        if (inputCode == unlockCode)
        {
            if (incorrectCoroutine != null)
                StopCoroutine(incorrectCoroutine);

            keypadCam.Priority = 0;

            // Passes a fixed label rather than an inventory item name.
            unlockDoor.Unlock("UNLOCKED WITH KEYPAD");

            codeText.text = "SUCCESS";
            PlayerControllerManager.instance.EnablePlayerScript();
            GameManager.instance.cutscenePlaying = false;
            AudioSource.PlayClipAtPoint(correctSound, transform.position);
            print("Correct code entered, door unlocked - " + gameObject.name);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            active = false;
            collide.enabled = true;
            finished = true;
        }
        else
        {
            // The buffer is emptied before IncorrectText starts, so its reset after a second shows
            // an empty display.
            inputCode = "";
            print("Wrong code entered - " + gameObject.name);
            if (incorrectCoroutine != null)
                StopCoroutine(incorrectCoroutine);

            incorrectCoroutine = StartCoroutine(IncorrectText());
            AudioSource.PlayClipAtPoint(wrongSound, transform.position);
        }
    }

    void Return()
    {
        keypadCam.Priority = 0;
        PlayerControllerManager.instance.EnablePlayerScript();
        UI.instance.ChangeInventoryObject(null);
        active = false;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        StartCoroutine(ReturnCooldown());
        // The display keeps the partial code while the buffer itself is emptied.
        codeText.text = inputCode;
        inputCode = "";
    }

    IEnumerator ReturnCooldown()
    {
        // The collider and cutscene flag are restored after a short scaled-time wait rather than
        // at once, so the keypad cannot be interacted with again in the frame it was left.
        yield return new WaitForSeconds(0.001f);
        collide.enabled = true;
        GameManager.instance.cutscenePlaying = false;
    }

    IEnumerator IncorrectText()
    {
        codeText.text = "INCORRECT";

       

        yield return new WaitForSeconds(1);

        codeText.text = inputCode;
    }

    public bool IsActive()
    {
        return active;
    }
}
