/*
 * Core and screens: start-up fade and sensitivity, pause and what blocks it, the
 * settings, quit and restart, the inventory grid, notes, the stamina bar, the interaction prompt
 * and NPC dialogue. Each job is played on the scene of example/, then the branches it rests on.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreAndScreensTests
{
    // Loaded, started and past the start-up fade, which blocks the pause and inventory keys.
    static HotelScene Ready(System.Action<HotelScene> add = null) { var s = HotelScene.Load(add); Engine.Run(1.1f); return s; }
    /// <summary>
    /// Presses, then runs one frame so the key is read in that frame's updates.
    /// </summary>
    static void Key(KeyCode k) { Engine.Press(k); Engine.Step(); }
    static void Click(HotelScene s, string b) => s.buttons[b].onClick.Invoke();
    /// <summary>
    /// Reads the object's own active flag, so a panel counts as shown even when a parent is
    /// inactive.
    /// </summary>
    static bool On(GameObject g) => g.activeSelf;

    // Start-up
    [Fact]
    public void StartUpHidesPanelsFadesTheOverlayInAndAppliesTheSensitivitySlider()
    {
        // The slider is set before start-up so the controller picks up 5 on the first frame. The
        // panels are already expected hidden before any frame runs.
        var s = HotelScene.Load(h => h.ui.sensSlider.value = 5f);
        Assert.False(On(s.ui.pauseMenu) || On(s.ui.staminaGameObject) || On(s.ui.inventoryObject));
        Engine.Step();
        Assert.Equal(5f, s.controller.sensitivity);
        // The overlay starts nearly opaque and is expected at about half after 0.5 seconds. By 1.1
        // seconds it is clear and switched off, which is why Ready runs 1.1 seconds.
        Assert.True(s.ui.fadeImage1.color.a > 0.95f);
        Engine.Run(0.5f);
        Assert.InRange(s.ui.fadeImage1.color.a, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.Equal(0f, s.ui.fadeImage1.color.a);
        Assert.False(On(s.ui.fadeObject1));
    }

    // Pause
    [Fact]
    public void EscapePausesTheGameAndEscapeAgainResumesIt()
    {
        var s = Ready();
        // Both Tab presses come while paused and are expected to change nothing: time stays
        // stopped and the pause menu stays open.
        Key(KeyCode.Escape); Key(KeyCode.Tab); Key(KeyCode.Tab);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(On(s.ui.pauseMenu) && !s.controller.enabled && Cursor.lockState == CursorLockMode.None);
        Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(!On(s.ui.pauseMenu) && s.controller.enabled && Cursor.lockState == CursorLockMode.Locked);
    }

    // 0 the start-up fade, 1 the inventory, 2 a note, 3 a dialogue, 4 a cutscene.
    [Theory, InlineData(0), InlineData(1), InlineData(2), InlineData(3), InlineData(4)]
    public void EscapeIsIgnoredWhileAnotherScreenHoldsTheGame(int blocker)
    {
        var s = HotelScene.Load();
        Engine.Step();
        // Case 0 runs one frame only, so the start-up fade is still playing when Escape is
        // pressed.
        if (blocker > 0) Engine.Run(1.1f);
        if (blocker == 1) Key(KeyCode.Tab);
        if (blocker == 2) s.ui.DisplayNote("Memo", "Text", null, null);
        if (blocker == 3) s.dialogue.StartDialogue(new[] { "You" }, new[] { "Hm." }, null);
        if (blocker == 4) s.gameManager.cutscenePlaying = true;
        Key(KeyCode.Escape);
        Assert.False(On(s.ui.pauseMenu));
    }

    // Settings
    [Fact]
    public void SettingsSetVolumeTimesTheGlobalMultSensitivityVSyncFullscreenAndVHS()
    {
        var s = Ready();
        s.audioManager.globalVolumeMult = 0.8f;
        Key(KeyCode.Escape);
        // Volume is the slider times the global multiplier: 0.5 × 0.8 = 0.4, the listener volume
        // asserted below.
        s.ui.volumeSlider.value = 0.5f; s.ui.UpdateVolume();
        s.ui.sensSlider.value = 3f; s.ui.UpdateSens();
        // One click each is expected to leave VSync on, the window not fullscreen, and the VHS
        // effect off.
        Click(s, "VSync"); Click(s, "Fullscreen"); Click(s, "VHS");
        Assert.Equal(0.4f, AudioListener.volume, 4);
        Assert.True(QualitySettings.vSyncCount == 1 && On(s.ui.vsyncImage));
        Assert.True(Screen.fullScreenMode == FullScreenMode.Windowed && !On(s.ui.fullscreenImage));
        Assert.False(On(s.ui.vhsObject) || On(s.ui.vhsImage));
        Key(KeyCode.Escape);
        // After unpausing, 30 units of mouse movement at the sensitivity 3 just set are expected
        // to make the 90 degree turn that leaves the player facing +x.
        Engine.MoveMouse(30, 0); Engine.Step();
        Assert.True(Vector3.Angle(s.player.transform.forward, Vector3.right) < 0.1f);
    }

    [Theory, InlineData(0, true, false), InlineData(1, false, true), InlineData(2, false, false)]
    public void ScreenFXShowsTheChosenEffectOnly(int fx, bool first, bool second)
    {
        var s = Ready();
        s.ui.UpdateScreenFX(fx);
        Assert.Equal((first, second), (On(s.ui.vhsObject), On(s.ui.vhsObject2)));
    }

    // Quit and restart
    [Fact]
    public void ConfirmedQuitFromThePausedMenuFadesInRealTimeThenQuits()
    {
        var s = Ready();
        Key(KeyCode.Escape);
        // Quit toggles the confirm screen, so two clicks leave it closed and the third opens it.
        Click(s, "Quit"); Click(s, "Quit");
        Assert.False(On(s.ui.quitScreen));
        Click(s, "Quit");
        Assert.True(On(s.ui.quitScreen));
        // Time is stopped by the pause, so the fade and the quit are expected to advance in real
        // time. Alpha is about 0.5 after 0.5 seconds and 1 at 1.9 seconds.
        Click(s, "ConfirmQuit");
        Engine.Run(0.5f);
        Assert.InRange(s.ui.fadeImage1.color.a, 0.4f, 0.6f);
        Engine.Run(1.4f);
        Assert.Equal(1f, s.ui.fadeImage1.color.a);
        Assert.False(Application.quitRequested);
        // The quit is expected between 1.9 and 2.1 seconds after confirming, just after the fade
        // is full.
        Engine.Run(0.2f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RestartFromThePausedMenuRunsTimeAndReloadsTheActiveScene()
    {
        var s = Ready();
        string loaded = null;
        // Records the loaded scene's name followed by its build index.
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name + scene.buildIndex;
        Key(KeyCode.Escape);
        Click(s, "Restart");
        Assert.Equal(1f, Time.timeScale);
        // The scene named Hotel at build index 0, reloaded with time running again.
        Assert.Equal("Hotel0", loaded);
    }

    [Fact]
    public void CreditsFreeTheCursorAndTheirButtonQuits()
    {
        CreditsScreen c = null;
        HotelScene.Load(h => c = h.Add("Credits", Vector3.zero).AddComponent<CreditsScreen>());
        // Locked before the first frame, so the credits' start-up is what frees it.
        Cursor.lockState = CursorLockMode.Locked;
        Engine.Step();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        c.CloseGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void EscToCloseQuitsOnEscape()
    {
        HotelScene.Load(h => h.Add("Ending", Vector3.zero).AddComponent<EscToClose>());
        Engine.Step();
        Assert.False(Application.quitRequested);
        Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }

    // Inventory
    [Fact]
    public void ItemsWithAnIconFillTheGridTabOpensItAndUseBroadcastsTheClickedSlot()
    {
        var s = Ready();
        string used = null;
        InventoryUI.UseAction += item => used = item;
        // The key picked up by interacting has an icon. The rock added by name is expected to
        // leave no slot, so the grid holds one slot.
        s.key.OnInteract();
        s.inventory.AddItem("Rock", "Grey.");
        Engine.Step();
        // Slots are collected including inactive ones, because the inventory panel is still hidden
        // here.
        var slots = s.inventoryUI.slotParent.GetComponentsInChildren<InventorySlot>(true);
        Assert.Equal("Key", Assert.Single(slots).icon.sprite.name);
        Key(KeyCode.Tab);
        // Opened with Tab, the inventory hides the Use button and takes control from the player.
        Assert.True(On(s.ui.inventoryObject) && !On(s.ui.useButton) && !s.controller.enabled);
        slots[0].SlotClicked();
        Assert.True(On(s.ui.infoObject) && s.inventoryUI.infoName.text == "Key");
        Key(KeyCode.Tab);
        Assert.True(!On(s.ui.inventoryObject) && s.controller.enabled);
        // Opening the inventory for an object shows the Use button and hides the info panel.
        s.ui.InteractInventory(s.door.gameObject);
        Assert.True(On(s.ui.useButton) && !On(s.ui.infoObject));
        slots[0].SlotClicked();
        Click(s, "Use");
        Assert.Equal("Key", used);
    }

    [Fact]
    public void RemovedItemLeavesTheGridAndReopeningForgetsTheSelection()
    {
        var s = Ready();
        string used = null;
        InventoryUI.UseAction += item => used = item;
        s.inventory.AddItem("Key", "A key.");
        s.inventory.AddItem("Lighter", "Old.");
        Engine.Step();
        Key(KeyCode.Tab);
        // Selects the first slot, the key, before the inventory is closed and the key removed.
        s.inventoryUI.slotParent.GetComponentsInChildren<InventorySlot>(true)[0].SlotClicked();
        Key(KeyCode.Tab);
        s.inventory.RemoveItem("Key");
        Engine.Step();
        Assert.Equal("Lighter", Assert.Single(s.inventoryUI.slotParent.GetComponentsInChildren<InventorySlot>(true)).icon.sprite.name);
        s.ui.InteractInventory(s.door.gameObject);
        Click(s, "Use");
        // Use with no selection is expected to broadcast an empty name. This shows reopening
        // dropped the earlier selection of the removed key.
        Assert.Equal("", used);
    }

    // Notes
    [Fact]
    public void ReadingTheKeypadNoteHighlightsTheCodeStopsTimeAndTabClosesIt()
    {
        KeypadMain pad = null;
        var s = Ready(h =>
        {
            pad = h.Add("Keypad", new Vector3(3, 1, 0)).AddComponent<KeypadMain>();
            // The note stands 2 in front of the eye, so E is expected to reach it without turning.
            var n = h.AddSolid("Note", new Vector3(0, 1.6f, 2), Vector3.one).AddComponent<KeypadNote>();
            n.keypad = pad; n.titleText = "Memo"; n.noteText = "Code: 6503."; n.noteSound = HotelScene.Clip("Paper");
        });
        Key(KeyCode.E);
        // The four digit code in the note text is wrapped in red bold tags.
        Assert.Equal("Code: <color=#FF0000><b>6503</b></color>.", s.ui.noteGui.text);
        Assert.True(pad.canUse && On(s.ui.noteScreen) && !s.controller.enabled && Time.timeScale == 0f);
        Assert.Equal("Paper", Assert.Single(s.canvas.GetComponent<AudioSource>().oneShots).name);
        // Tab closes the note without opening the inventory, and gives back time and control.
        Key(KeyCode.Tab);
        Assert.True(!On(s.ui.noteScreen) && !On(s.ui.inventoryObject) && s.controller.enabled && Time.timeScale == 1f);
    }

    // Stamina
    [Fact]
    public void SprintingShowsTheStaminaBarInProportionAndFullHidesItHalfASecondLater()
    {
        var s = Ready();
        var bar = s.ui.staminaBar.rectTransform;
        // Forward and sprint are held together for one second, then released.
        Engine.Hold(KeyCode.W); Engine.Hold(KeyCode.LeftShift);
        Engine.Run(1f);
        Engine.Release(KeyCode.W); Engine.Release(KeyCode.LeftShift);
        Assert.True(On(s.ui.staminaGameObject));
        // One second of sprinting is expected to leave the bar at about 160 of the full 200 width,
        // with its height fixed at 20.
        Assert.InRange(bar.sizeDelta.x, 159f, 161f);
        Assert.Equal(20f, bar.sizeDelta.y);
        // Steps until the bar is full, capped at 600 frames so a bar that never fills cannot loop
        // forever.
        for (int i = 0; i < 600 && bar.sizeDelta.x < 200f; i++) Engine.Step();
        // The bar is still shown 0.45 seconds after filling and gone by 0.55.
        Engine.Run(0.45f);
        Assert.True(On(s.ui.staminaGameObject));
        Engine.Run(0.1f);
        Assert.False(On(s.ui.staminaGameObject));
    }

    // Interaction
    [Fact]
    public void LookingAtAnInteractableShowsThePromptLookingAwayClearsItAndEInteracts()
    {
        // The key is moved 2 in front of the eye, so the prompt is expected as soon as Ready
        // returns.
        var s = Ready(h => h.key.transform.position = new Vector3(0, 1.6f, 2));
        Assert.True(On(s.prompt.promptObject));
        // A 45 unit mouse move looks away, and the opposite move looks back.
        Engine.MoveMouse(45, 0); Engine.Step();
        Assert.False(On(s.prompt.promptObject));
        Engine.MoveMouse(-45, 0); Engine.Step();
        Assert.True(On(s.prompt.promptObject));
        Key(KeyCode.E);
        Assert.True(s.inventory.HasItem("Key"));
    }

    // Dialogue: a clerk facing +x in front of the player, its turn back wired as a scene would.
    static NPCDialogue AddClerk(HotelScene h)
    {
        // A solid 0.6 by 2 by 0.6 box standing 2 in front of the player.
        var go = h.AddSolid("Clerk", new Vector3(0, 1, 2), new Vector3(0.6f, 2, 0.6f));
        // Yaw 90 degrees turns forward to +x, the heading it is expected to return to after the
        // dialogue.
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        go.AddComponent<NavMeshAgent>(); go.AddComponent<Animator>();
        var npc = go.AddComponent<NPCController>();
        npc.animBoolName = "Idle";
        var d = go.AddComponent<NPCDialogue>();
        d.npcController = npc;
        d.faceDefaultEvent = new UnityEvent();
        d.faceDefaultEvent.AddListener(() => npc.SetFacingPlayer(false));
        // The line fields are private, so they are set through reflection. Each name pairs with
        // the line at the same index.
        Set(d, "characterNames", new[] { "Clerk", "Clerk" });
        Set(d, "dialogueLines", new[] { "Welcome.", "Enjoy your stay." });
        // No voice clips, so the lines are shown without audio.
        Set(d, "audioClips", new AudioClip[0]);
        return d;
    }
    static void Set(object o, string field, object v) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v);

    [Fact]
    public void TalkingToAnNpcTurnsItToThePlayerShowsItsLinesAndTurnsItBackAtTheEnd()
    {
        NPCDialogue d = null;
        var s = Ready(h => d = AddClerk(h));
        Key(KeyCode.E);
        Assert.Equal("Welcome.", s.dialogue.lineText.text);
        Engine.Run(2f);
        // Vector3.back points from the clerk at z 2 to the player at z 0. The Idle flag is
        // expected off while it faces the player.
        Assert.True(Vector3.Angle(d.transform.forward, Vector3.back) < 1f && !d.GetComponent<Animator>().GetBool("Idle"));
        Key(KeyCode.Space);
        Assert.Equal("Enjoy your stay.", s.dialogue.lineText.text);
        Key(KeyCode.Space);
        Assert.False(s.dialogue.IsDialogueActive || On(s.dialogue.dialogueBox));
        Engine.Run(2f);
        Assert.True(Vector3.Angle(d.transform.forward, Vector3.right) < 1f && d.GetComponent<Animator>().GetBool("Idle"));
    }

    [Fact]
    public void APausingDialogueStopsTimeCannotBeRestartedAndRunsTimeAgainAtTheEnd()
    {
        // Same clerk, with its private pause flag set.
        var s = Ready(h => Set(AddClerk(h), "pauseGame", true));
        Key(KeyCode.E);
        Assert.Equal(0f, Time.timeScale);
        // E during the dialogue is expected not to restart it, so the second line stays up.
        Key(KeyCode.Space); Key(KeyCode.E);
        Assert.Equal("Enjoy your stay.", s.dialogue.lineText.text);
        Key(KeyCode.Space);
        Assert.False(s.dialogue.IsDialogueActive);
        Assert.Equal(1f, Time.timeScale);
    }
}
