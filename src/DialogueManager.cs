/*
 * Shows a dialogue line by line in its dialogue box: each line with its speaker's name, and the
 * line's voice clip where one is given. The next-line key moves on; after the last line the box
 * hides, time runs again (callers stop it for a dialogue and never restore it) and the finish
 * event is invoked. A new dialogue started while one runs replaces it from its first line, and a
 * dialogue with no lines finishes at once.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class DialogueManager : MonoBehaviour
{
    [Header("Dialogue Box")]
    public GameObject dialogueBox;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI lineText;

    [Header("Voice")]
    public AudioSource voiceSource;

    [Header("Input")]
    public KeyCode nextLineKey = KeyCode.Space;

    public static DialogueManager instance;

    public bool IsDialogueActive { get; private set; }

    string[] currentNames;
    string[] currentLines;
    AudioClip[] currentClips;
    UnityEvent currentFinishEvent;
    int lineIndex;

    void Awake()
    {
        instance = this;
        dialogueBox.SetActive(false);
    }

    void Update()
    {
        if (IsDialogueActive && Input.GetKeyDown(nextLineKey))
        {
            lineIndex++;
            ShowLine();
        }
    }

    public void StartDialogue(string[] names, string[] lines, AudioClip[] clips, UnityEvent finishEvent = null)
    {
        currentNames = names;
        currentLines = lines;
        currentClips = clips;
        currentFinishEvent = finishEvent;
        lineIndex = 0;

        IsDialogueActive = true;
        dialogueBox.SetActive(true);
        ShowLine();
    }

    void ShowLine()
    {
        // Moving on cuts the voice of the line before.
        voiceSource.Stop();

        if (currentLines == null || lineIndex >= currentLines.Length)
        {
            EndDialogue();
            return;
        }

        nameText.text = currentNames[lineIndex];
        lineText.text = currentLines[lineIndex];

        // Clips may be missing or fewer than the lines; such lines are shown without a voice.
        if (currentClips != null && lineIndex < currentClips.Length && currentClips[lineIndex])
        {
            voiceSource.clip = currentClips[lineIndex];
            voiceSource.Play();
        }
    }

    void EndDialogue()
    {
        dialogueBox.SetActive(false);
        IsDialogueActive = false;
        Time.timeScale = 1f;
        // Invoked last, so a finish event may start another dialogue.
        currentFinishEvent?.Invoke();
    }
}
