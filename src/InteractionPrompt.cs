/*
 * Shows and hides the on-screen interaction prompt. Interactables call interactPrompt from their
 * OnFocus, and FirstPersonController calls clearPrompt each frame before that.
 */
using UnityEngine;

public class InteractionPrompt : MonoBehaviour
{
    [Header("Prompt")]
    public GameObject promptObject;

    public static InteractionPrompt instance;

    void Awake()
    {
        instance = this;
    }

    public void interactPrompt()
    {
        promptObject.SetActive(true);
    }

    public void clearPrompt()
    {
        promptObject.SetActive(false);
    }
}
