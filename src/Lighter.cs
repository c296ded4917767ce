/*
 * Reads a key to play equip or unequip animations on a held lighter. The public toggles hold the
 * state this input reads: equipping blocks input mid-animation, and equipped chooses which trigger
 * fires.
 */
using UnityEngine;

public class Lighter : MonoBehaviour
{
    [Header("Lighter Settings")]
    public bool scriptEnabled = true;
    public GameObject lighterObject;
    public KeyCode toggleKey = KeyCode.X;
    public AudioClip equipSound;
    public AudioClip unequipSound;

    [Header("Other Stuff")]
    public Animator pointLightAnimator;
    public AudioSource lighterSource;

    private bool equipping;
    private bool equipped;
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void Update()
    {
        // Input is skipped while time is paused, while an animation is in progress, or until
        // pickup sets scriptEnabled.
        if (Time.timeScale > 0f && equipping == false && scriptEnabled)
        {
            if (Input.GetKeyDown(toggleKey) &&
                !GameManager.instance.cutscenePlaying &&
                !DialogueManager.instance.IsDialogueActive &&
                !UI.instance.ReadingNote())
            {
                if (equipped == false)
                {
                    anim.SetTrigger("Equip");
                }
                else if (equipped == true)
                {
                    // Unequipping stops the source and plays the unequip one-shot at three times
                    // volume. Equip sounds come from EquipSounds instead.
                    anim.SetTrigger("Unequip");
                    pointLightAnimator.SetTrigger("FadeOut");
                    lighterSource.Stop();
                    lighterSource.PlayOneShot(unequipSound, 3f);
                }
            }
        }
    }

    /// <summary>
    /// Nothing in this class calls these toggles, so whatever drives them must keep both flags
    /// matched to the animation. Otherwise input stays blocked or the wrong trigger fires.
    /// </summary>
    public void ToggleEquipping()
    {
        equipping = !equipping;
    }
    public void ToggleEquipped()
    {
        equipped = !equipped;
    }

    public void ToggleActive()
    {
        lighterObject.SetActive(!lighterObject.activeSelf);
    }

    public void EquipSounds()
    {
        lighterSource.Play();
        lighterSource.PlayOneShot(equipSound, 3f);
    }
}
