/*
 * Drives the in-game HUD as a singleton: the pause menu and its settings, the inventory in browse
 * or use mode, note reading, two fade overlays and the stamina bar. Update allows the pause and
 * inventory keys only when no cutscene, dialogue, note or fade is active. Pausing and notes set
 * Time.timeScale to 0 and switch player control through PlayerControllerManager. Both fade kinds
 * run as coroutines that share the fading flag and a single pending finish event. The stamina bar
 * is fed by FirstPersonController.OnStaminaChange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Cinemachine;
using UnityEngine.Events;

public class UI : MonoBehaviour
{
    [Header("Pause/Settings Menu")]
    public bool usePauseMenu = true;
    public KeyCode pauseButton = KeyCode.Escape;

    
    public GameObject pauseMenu;
    public Slider volumeSlider;
    public Slider sensSlider;
    public GameObject vhsImage;
    public GameObject vhsObject;
    public GameObject vhsObject2;
    public GameObject vsyncImage;
    public GameObject fullscreenImage;
    public GameObject quitScreen;
    [HideInInspector] public bool paused = false;
    /// <summary>
    /// Each toggle method flips its flag before applying it, so the first call moves away from
    /// these starting values.
    /// </summary>
    bool vsync;
    bool fullscreen = true;
    bool vhsState = true;

    public GameObject inventoryObject;

    public GameObject infoObject;
    public GameObject infoText;

    public GameObject useButton;

    [Header("Inventory")]
    public bool useInventoryUI = true;
    public KeyCode inventoryButton = KeyCode.Tab;

    /// <summary>
    /// True while the inventory panel is shown; while it is, the pause key is ignored.
    /// </summary>
    [HideInInspector] public bool invOpen = false;

    /// <summary>
    /// Recorded by InteractInventory, returned by InventoryObject and cleared by DisableInventory.
    /// </summary>
    GameObject interactingWith;

    public GameObject noteScreen;
    public RawImage picGui;
    public TextMeshProUGUI titleGui;
    public TextMeshProUGUI noteGui;
    [Header("Note")]
    public KeyCode closeNoteKey = KeyCode.Tab;
    /// <summary>
    /// Set by DisplayNote and cleared in Update. While it is true, the pause and inventory keys are
    /// blocked, so the shared default Tab key only closes the note.
    /// </summary>
    bool readingNote;

    [Header("Overlay Fade")]
    public GameObject fadeObject1;
    public RawImage fadeImage1;

    [Header("Camera Fade")]
    public GameObject fadeObject2;
    public RawImage fadeImage2;

    /// <summary>
    /// One slot shared by OverlayFade and CameraFade. Each coroutine reads it when it ends, so it
    /// invokes whichever event was set last.
    /// </summary>
    UnityEvent currentFadeEvent;

    public float startFadeInTime = 1f;
    
    /// <summary>
    /// Set by any fade that starts and cleared by whichever fade finishes first.
    /// </summary>
    bool fading = false;
    
    [Header("Stamina")]
    public GameObject staminaGameObject;
    public Image staminaBar;
    float maxStamina;
    /// <summary>
    /// The bar's full size, captured in Start; only its width is scaled by stamina.
    /// </summary>
    Vector2 startSize;
    bool canShowStamina = true;

    public static UI instance;
    AudioSource source;

    /// <summary>
    /// Unsubscribing in OnDisable keeps the static event from updating this UI while it is disabled
    /// or destroyed.
    /// </summary>
    void OnEnable()
    {
        FirstPersonController.OnStaminaChange += UpdateStamina;
    }
    void OnDisable()
    {
        FirstPersonController.OnStaminaChange -= UpdateStamina;
    }

    void Awake()
    {
        instance = this;

        source = GetComponent<AudioSource>();

        // Hides these panels at startup whatever their state in the scene.
        pauseMenu.SetActive(false);
        staminaGameObject.SetActive(false);
        inventoryObject.SetActive(false);
    }

    void Start()
    {
        // Applies the slider's starting value, so sensitivity matches the slider before the player
        // touches it.
        FirstPersonController.instance.ChangeSens(sensSlider.value);

        startSize = staminaBar.rectTransform.sizeDelta;
        maxStamina = 100f;

        // Fades the overlay from opaque to clear over startFadeInTime, with no finish event.
        OverlayFade(startFadeInTime, 1, 0);
    }

    void Update()
    {
        if(!GameManager.instance.cutscenePlaying && !DialogueManager.instance.IsDialogueActive && !readingNote && !fading)
        {
            // The inventory key is not blocked by the inventory itself, because OpenInventory
            // toggles and the same key closes it; the pause menu blocks it.
            if(!invOpen && Input.GetKeyDown(pauseButton) && usePauseMenu)
            {
                    TogglePauseMenu();
            }

            if(!paused && Input.GetKeyDown(inventoryButton) && useInventoryUI)
            {
                    OpenInventory();
            }
        }

        if(readingNote)
        {
            if(Input.GetKeyDown(closeNoteKey))
            {
                // Undoes DisplayNote: restores time, player control and the hidden screen.
                readingNote = false;
                // Unpauses the game
                Time.timeScale = 1.0f;
                PlayerControllerManager.instance.EnablePlayerScript();
                noteScreen.SetActive(false);
            }
        }
    }

    public void TogglePauseMenu()
    {
        // Time, the menu, player control and the cursor all follow this flag. The quit
        // confirmation is hidden on every toggle, so reopening the menu never shows it.
        paused = !paused;
        quitScreen.SetActive(false);
        
        // Pauses the game
        Time.timeScale = paused ? 0 : 1;
        pauseMenu.SetActive(paused);
        PlayerControllerManager.instance.TogglePlayerScript(!paused);

        Cursor.lockState = paused ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = paused; 
    }

    public void QuitButton()
    {
        quitScreen.SetActive(!quitScreen.activeSelf);
    }
    public void CloseGame()
    {
        StartCoroutine(CloseGameRoutine());
    }

    /// <summary>
    /// Uses unscaled time because it can run while Time.timeScale is 0, as when paused; scaled
    /// deltaTime would then stay 0 and the loop would never finish. The fade lasts one second by
    /// default, followed by one real second before quitting.
    /// </summary>
    IEnumerator CloseGameRoutine(float time  = 1f, float start = 0f, float target = 1f)
    {
        float timeElapsed = 0;

        Color color = fadeImage1.color;

        fadeObject1.SetActive(true);

        fading = true;

        while (timeElapsed < time)
        {
            // For example, with time 1 and 0.5 seconds elapsed, alpha is 0.5.
            float alphaOut = Mathf.Lerp(start, target, timeElapsed/time);
            fadeImage1.color = new Color(color.r, color.g, color.b, alphaOut);
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        fadeImage1.color = new Color(color.r, color.g, color.b, target);
        // The overlay stays active only if it ends visible, so a fully clear overlay is switched
        // off.
        fadeObject1.SetActive(target > 0);

        fading = false;

        yield return new WaitForSecondsRealtime(1f);
            
        Application.Quit();
        print("Game should be closed now");
    }

    public void UpdateVolume()
    {
        // The slider value is scaled by the global multiplier. For example, 0.5 times 0.8 gives a
        // listener volume of 0.4.
        AudioListener.volume = volumeSlider.value * AudioManager.instance.globalVolumeMult;
    }

    public void UpdateSens()
    {
        FirstPersonController.instance.ChangeSens(sensSlider.value);
    }

    public void ToggleVSync()
    {
        vsync = !vsync;
        vsyncImage.SetActive(vsync);
        // 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = vsync ? 1 : 0;
    }

    public void ToggleFullscreen()
    {
        fullscreen = !fullscreen;

        fullscreenImage.SetActive(fullscreen);
        Screen.fullScreenMode = fullscreen ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed;

    }

    public void UpdateScreenFX(int val)
    {
        // 0 shows vhsObject, 1 shows vhsObject2, and any other value hides both.
        vhsObject.SetActive(val == 0);
        vhsObject2.SetActive(val == 1);
    }

    public void ToggleVHS()
    {
        vhsState = !vhsState;
        vhsObject.SetActive(vhsState);
        vhsImage.SetActive(vhsState);
    }

    /// <summary>
    /// Time.timeScale is global and survives scene loads, so it is reset here; otherwise a restart
    /// from the paused menu would load a frozen scene.
    /// </summary>
    public void RestartGame()
    {
        // Unpauses the game
        Time.timeScale = 1.0f;

        var currentScene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(currentScene);
    }

    /// <summary>
    /// Browse mode: toggles the panel, shows the info text and hides the use button. The details
    /// panel and selection are cleared on every open and close, so a stale item cannot be used.
    /// </summary>
    void OpenInventory()
    {
        invOpen = !invOpen;
        PlayerControllerManager.instance.TogglePlayerScript(!invOpen);
        inventoryObject.SetActive(invOpen);

        infoText.SetActive(true);
        useButton.SetActive(false);

        InventoryUI.instance.HandleInfoUI(null, null, null, false);
        InventoryUI.instance.ChangeSelectedItem("");

        Cursor.lockState = invOpen ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = invOpen;
    }

    /// <summary>
    /// Use mode: records the object, hides the info text and shows the use button. Because it
    /// toggles, a second call closes the panel while keeping the newer object.
    /// </summary>
    public void InteractInventory(GameObject currentObject)
    {
        interactingWith = currentObject;

        invOpen = !invOpen;
        PlayerControllerManager.instance.TogglePlayerScript(!invOpen);
        inventoryObject.SetActive(invOpen);

        infoText.SetActive(false);
        useButton.SetActive(true);

        InventoryUI.instance.HandleInfoUI(null, null, null, false);
        InventoryUI.instance.ChangeSelectedItem("");

        Cursor.lockState = invOpen ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = invOpen;
    }

    public GameObject InventoryObject()
    {
        return interactingWith;
    }

    public void ChangeInventoryObject(GameObject newObject)
    {
        interactingWith = newObject;
    }

    /// <summary>
    /// Always closes the panel, unlike the two toggling openers, and forgets the object and the
    /// selection.
    /// </summary>
    public void DisableInventory()
    {
        interactingWith = null;

        invOpen = false;
        inventoryObject.SetActive(invOpen);
        PlayerControllerManager.instance.TogglePlayerScript(!invOpen);

        InventoryUI.instance.HandleInfoUI(null, null, null, false);
        InventoryUI.instance.ChangeSelectedItem("");

        Cursor.lockState = invOpen ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = invOpen;
    }

    /// <summary>
    /// Sets readingNote so that Update closes the note on closeNoteKey, then freezes time and
    /// player control until then.
    /// </summary>
    public void DisplayNote(string title, string note, Texture2D picture, AudioClip sound)
    {
        if(sound)
        {
            source.PlayOneShot(sound);
        }
        readingNote = true;
        titleGui.text = title;
        noteGui.text = note;
        picGui.texture = picture;
        noteScreen.SetActive(true);
        PlayerControllerManager.instance.DisablePlayerScript();
        // Pauses the game
        Time.timeScale = 0; 
    }

    public bool ReadingNote()
    {
        return readingNote;
    }

    /// <summary>
    /// By default this fades from clear to opaque over one second. Start passes 1 and 0 to fade in
    /// from opaque.
    /// </summary>
    public void OverlayFade(float time  = 1f, float start = 0f, float target = 1f, UnityEvent finishEvent = null)
    {
        currentFadeEvent = finishEvent;
        StartCoroutine(OverlayFadeRoutine(time, start, target));
    }

    public void CameraFade(float time  = 1f, float start = 0f, float target = 1f, UnityEvent finishEvent = null)
    {
        currentFadeEvent = finishEvent;
        StartCoroutine(CameraFadeRoutine(time, start, target));
    }

    /// <summary>
    /// Advances with scaled deltaTime, so it makes no progress while Time.timeScale is 0.
    /// </summary>
    IEnumerator OverlayFadeRoutine(float time, float start, float target)
    {
        float timeElapsed = 0;

        Color color = fadeImage1.color;

        fadeObject1.SetActive(true);

        fading = true;

        while (timeElapsed < time)
        {
            float alphaOut = Mathf.Lerp(start, target, timeElapsed/time);
            fadeImage1.color = new Color(color.r, color.g, color.b, alphaOut);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        fadeImage1.color = new Color(color.r, color.g, color.b, target);
        fadeObject1.SetActive(target > 0);

        fading = false;

        // With a finish event, waits one real second after the fade and then invokes it; without
        // one, the coroutine ends here.
        if(currentFadeEvent != null)
        {
            yield return new WaitForSecondsRealtime(1f);
            currentFadeEvent?.Invoke();
            yield break;
        }
    }

    /// <summary>
    /// Same steps as OverlayFadeRoutine, applied to the second overlay image.
    /// </summary>
    IEnumerator CameraFadeRoutine(float time, float start, float target)
    {
        float timeElapsed = 0;

        Color color = fadeImage2.color;

        fadeObject2.SetActive(true);

        fading = true;

        while (timeElapsed < time)
        {
            float alphaOut = Mathf.Lerp(start, target, timeElapsed/time);
            fadeImage2.color = new Color(color.r, color.g, color.b, alphaOut);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        fadeImage2.color = new Color(color.r, color.g, color.b, target);
        fadeObject2.SetActive(target > 0);

        fading = false;

        if(currentFadeEvent != null)
        {
            yield return new WaitForSecondsRealtime(1f);
            currentFadeEvent?.Invoke();
            yield break;
        }
    }

    void UpdateStamina(float currentStamina)
    {
        // For example, stamina 40 with a start width of 200 gives 40 / 100 = 0.4 and a width of
        // 80.
        float staminaPercent = currentStamina / maxStamina;
        staminaBar.rectTransform.sizeDelta = new Vector2(startSize.x * staminaPercent, startSize.y);

        // Shown while stamina is below 100. At 100 or more, the bar is hidden half a second later.
        if(currentStamina < maxStamina && canShowStamina)
        {
            staminaGameObject.SetActive(true);
        }
        else
        {
            Invoke("HideStamina", 0.5f);
        }
    }

    void HideStamina()
    {
        staminaGameObject.SetActive(false);
    }
}
