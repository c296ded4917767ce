/*
 * Base of every object the player can use. FirstPersonController's interaction ray calls OnFocus
 * on each frame the object is looked at within reach, and OnInteract when the interact key is
 * pressed while it is.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    public abstract void OnInteract();
    public abstract void OnFocus();
}
