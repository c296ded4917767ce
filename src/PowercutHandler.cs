/*
 * Raises a static power cut event to every subscriber. It can also be triggered from the
 * component's context menu.
 */
using System;
using UnityEngine;

public class PowercutHandler : MonoBehaviour
{
    public static Action CutAction;

    [ContextMenu("Trigger Powercut")]
    public void Powercut()
    {
        CutAction?.Invoke();
        print("Powercut triggered");
    }
}
