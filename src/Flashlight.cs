/*
 * Keeps a light locked to a followed object at a fixed offset, with its rotation trailing that
 * object smoothly. The toggle key switches the light and plays a click, except while a cutscene,
 * dialogue or note reading is active.
 */
using UnityEngine;
using UnityEngine.Playables;

public class Flashlight : MonoBehaviour
{
    [Header("Move")]
    public Vector3 offset;
    public GameObject followObject;
    public float speed = 1f;

    [Header("Toggle")]
    public KeyCode flashlightKey = KeyCode.F;
    public AudioClip toggleSound;
    bool lightOn;
    Light flashlight;
    AudioSource source;
    public bool scriptEnabled = true;

    private void Start()
    {
        // The offset is recalculated from where the two objects sit in the scene at Start,
        // replacing any value set in the inspector.
        offset = transform.position - followObject.transform.position;
        source = GetComponent<AudioSource>();
        flashlight = GetComponent<Light>();
    }

    private void Update()
    {
        transform.position = followObject.transform.position + offset;
        // Each frame covers speed × deltaTime of the remaining angle; at speed 10 and 60 fps, that
        // is about a sixth per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, followObject.transform.rotation, speed * Time.deltaTime);

        if (scriptEnabled)
        {
            if (Input.GetKeyDown(flashlightKey) && !GameManager.instance.cutscenePlaying && !DialogueManager.instance.IsDialogueActive && !UI.instance.ReadingNote())
            {
                // lightOn starts false, so the first press sets Light.enabled to true.
                lightOn = !lightOn;
                flashlight.enabled = lightOn;
                source.PlayOneShot(toggleSound);
            }
        }
    }
}
