/*
 * A clickable key on the code keypad. A mouse press on its collider sends a digit, a clear or an
 * enter to the linked KeypadMain, and presses are ignored unless that keypad is active.
 */
using UnityEngine;

public class KeypadButton : MonoBehaviour
{
    public enum inputType
    {
        Number,
        Cancel,
        Enter
    }

    public KeypadMain keypadScript;
    public inputType buttonType;
    /// <summary>
    /// Read only when buttonType is Number.
    /// </summary>
    public int inputNumber;

    private void OnMouseDown()
    {
        // Presses before the player has entered the keypad view are dropped.
        if (keypadScript.IsActive())
        {
            if (buttonType == inputType.Number)
                keypadScript.AddNumber(inputNumber);
            else if (buttonType == inputType.Enter)
                keypadScript.EnterCode();
            else if (buttonType == inputType.Cancel)
                keypadScript.ClearCode();
        }
    }
}
