/*
 * Reading the note unlocks its keypad for use and shows the note through the UI note display, with
 * every occurrence of one word recolored and bolded by rich text tags.
 */
using UnityEngine;

public class KeypadNote : Interactable
{
    [Header("Keypad")]
    public KeypadMain keypad;

    [Header("Modify")]
    public string titleText;
    [TextArea]
    public string noteText;
    public Texture2D notePicture;
    public AudioClip noteSound;

    [Header("Highlight")]
    public string wordToHighlight = "6503";
    public Color highlightColor = Color.red;

    public override void OnFocus()
    {
        InteractionPrompt.instance.interactPrompt();
    }

    public override void OnInteract()
    {
        if (keypad.canUse == false)
        {
            keypad.canUse = true;
        }

        // ToHtmlStringRGB gives six hex digits with no alpha and no "#", so red becomes FF0000.
        // That is why the tag adds the "#" itself.
        string colorString = ColorUtility.ToHtmlStringRGB(highlightColor);
        string highlightedText = noteText.Replace(wordToHighlight, $"<color=#{colorString}><b>{wordToHighlight}</b></color>");
        UI.instance.DisplayNote(titleText, highlightedText, notePicture, noteSound);
    }
}
