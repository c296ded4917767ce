/*
 * Builds the game's small starting scene in code, as a loaded scene would: every object is made
 * under an inactive root, the inspector fields are wired, and only then is the root activated so
 * Awake and OnEnable run. It holds the player, the managers, the canvas with the UI and the
 * inventory, a floor, a key on the floor and a locked door that needs it. Clips, sprites and
 * textures are blank placeholders; the engine is the stand-in in stubs/. The tests load the same
 * scene, adding only what their job needs before it is activated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Each public field keeps a reference to an object or component made in Build, so the host and the
/// tests can read or drive the scene after Load. The fields are filled before addToScene runs, so a
/// test can already use them there.
/// </summary>
public class HotelScene
{
    /// <summary>
    /// slotPrefab is the one field whose object is not under root.
    /// </summary>
    public GameObject root, player, canvas, slotPrefab;
    public FirstPersonController controller;
    public Camera playerCamera;
    public Transform checkpoint;
    public GameManager gameManager;
    public UI ui;
    public InventoryUI inventoryUI;
    public PlayerInventory inventory;
    public DialogueManager dialogue;
    public InteractionPrompt prompt;
    public AudioManager audioManager;
    public PickupItem key;
    public DoorScript door;
    /// <summary>The canvas buttons by name, each wired to what it calls.</summary>
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    /// <summary>Empties the engine, builds the scene, lets addToScene add to it, then activates it.</summary>
    public static HotelScene Load(Action<HotelScene> addToScene = null)
    {
        Engine.Reset();
        // With "Hotel" and build index 0 as the active scene, the SceneManager stub's LoadScene by
        // that name or index reports the same scene through sceneLoaded. Program takes that event
        // as the signal to call Load again.
        SceneManager.SetActiveScene(new Scene("Hotel", 0));
        var scene = new HotelScene();
        scene.Build();
        // Nothing has run on any component yet, so addToScene can still replace or rewire any
        // public field before Awake reads it.
        addToScene?.Invoke(scene);
        // Only from here on do the Awake methods run, such as DialogueManager hiding its box and
        // each manager setting its static instance. So all wiring must be finished above.
        scene.root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The clip is one second long: 44100 samples at 44100 Hz, one channel, not streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
    public static Sprite Icon(string name)
    {
        // The sprite covers the whole 64 by 64 texture with its pivot in the centre. The name
        // matters, because Program finds inventory slots by their icon's sprite name.
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>A new object in the scene, under parent or the scene's root.</summary>
    public GameObject Add(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        // root must already exist, so Add is usable only once Build has made it. The position is
        // set after parenting, so it is a world position.
        go.transform.SetParent(parent ?? root.transform);
        go.transform.position = position;
        return go;
    }

    /// <summary>An object with a solid box collider of the given size.</summary>
    public GameObject AddSolid(string name, Vector3 position, Vector3 size)
    {
        GameObject go = Add(name, position);
        // The collider is what the interaction raycast hits, and it is sized in the object's local
        // units.
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    T Widget<T>(string name, Transform parent) where T : Component => Add(name, Vector3.zero, parent).AddComponent<T>();
    /// <summary>
    /// A panel is a bare object with no component, used only to be shown or hidden. It goes under
    /// the canvas unless a parent is given.
    /// </summary>
    GameObject Panel(string name, Transform parent = null) => Add(name, Vector3.zero, parent ?? canvas.transform);

    Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Widget<Button>(name, parent);
        button.onClick.AddListener(onClick);
        // The indexer overwrites, so a second button with the same name would replace the first.
        // Program.Click searches these values by name, ignoring case, and only among buttons
        // active in the hierarchy.
        buttons[name] = button;
        return button;
    }

    void Build()
    {
        root = new GameObject("Hotel");
        // Every object is added below this inactive root, so none of their components wake while
        // the fields are still unset.
        root.SetActive(false);

        // The floor is centred at y -0.1 and is 0.2 high, so its top is at y 0.
        AddSolid("Floor", new Vector3(0, -0.1f, 0), new Vector3(20, 0.2f, 20));
        checkpoint = Add("Checkpoint", new Vector3(0, 1, 0)).transform;

        player = Add("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        // Placed at world y 1.6 under the player at y 1, the camera sits 0.6 above the body's
        // origin. MainCamera is the tag that Camera.main looks up.
        GameObject cameraObject = Add("Main Camera", new Vector3(0, 1.6f, 0), player.transform);
        cameraObject.tag = "MainCamera";
        playerCamera = cameraObject.AddComponent<Camera>();
        controller = player.AddComponent<FirstPersonController>();
        controller.playerCamera = playerCamera;

        GameObject managers = Add("Managers", Vector3.zero);
        gameManager = managers.AddComponent<GameManager>();
        gameManager.player = player;
        gameManager.currentCheckpoint = checkpoint;
        // The controller is given directly here, so TogglePlayerScript never falls back to
        // FirstPersonController.instance.
        managers.AddComponent<PlayerControllerManager>().playerController = controller;
        inventory = managers.AddComponent<PlayerInventory>();
        inventory.audioSource = managers.AddComponent<AudioSource>();
        inventory.wrongItemSound = Clip("WrongItem");
        audioManager = managers.AddComponent<AudioManager>();
        audioManager.ambienceSource = Add("Ambience", Vector3.zero, managers.transform).AddComponent<AudioSource>();
        audioManager.ambienceSource.clip = Clip("HotelAmbience");
        audioManager.ambienceSource.loop = true;

        canvas = Add("Canvas", Vector3.zero);
        // This source is used below as the dialogue voice.
        canvas.AddComponent<AudioSource>();
        ui = canvas.AddComponent<UI>();
        // BuildUI needs both ui and canvas set, since it fills ui's fields and Panel parents to
        // the canvas by default.
        BuildUI();

        dialogue = canvas.AddComponent<DialogueManager>();
        // The box is left active here; DialogueManager.Awake hides it.
        dialogue.dialogueBox = Panel("DialogueBox");
        dialogue.nameText = Widget<TextMeshProUGUI>("Name", dialogue.dialogueBox.transform);
        dialogue.lineText = Widget<TextMeshProUGUI>("Line", dialogue.dialogueBox.transform);
        dialogue.voiceSource = canvas.GetComponent<AudioSource>();

        prompt = canvas.AddComponent<InteractionPrompt>();
        prompt.promptObject = Panel("InteractPrompt");
        prompt.promptObject.SetActive(false);

        // The key is a 0.5 cube centred at y 0.25, so it rests on the floor top at y 0, three
        // metres ahead. A level ray from the camera at 1.6 passes above it, so the player has to
        // look down to focus it.
        GameObject keyObject = AddSolid("Key", new Vector3(0, 0.25f, 3), new Vector3(0.5f, 0.5f, 0.5f));
        key = keyObject.AddComponent<PickupItem>();
        // "Key" is also the door's keyName and the name of the first icon's sprite.
        key.itemName = "Key";
        key.itemInfo = "A brass room key.";

        // The door is 2 high and centred at y 1, so it spans y 0 to 2.
        GameObject doorObject = AddSolid("Door", new Vector3(0, 1, 6), new Vector3(1.2f, 2, 0.2f));
        door = doorObject.AddComponent<DoorScript>();
        door.locked = true;
        door.keyName = "Key";
        door.removeKey = true;
        door.openSound = Clip("DoorOpen");
        door.lockedSound = Clip("DoorLocked");
        door.unlockSound = Clip("DoorUnlock");
        door.names = new[] { "You" };
        door.lines = new[] { "It's locked. There must be a key somewhere." };
        // There are one name and one line but no clips, so DialogueManager shows the locked line
        // without a voice.
        door.clips = new AudioClip[0];
    }

    void BuildUI()
    {
        ui.pauseMenu = Panel("PauseMenu");
        // Program.Click only finds active buttons, so these can be clicked only while the pause
        // menu is active.
        Button("Resume", ui.pauseMenu.transform, ui.TogglePauseMenu);
        Button("Restart", ui.pauseMenu.transform, ui.RestartGame);
        Button("VSync", ui.pauseMenu.transform, ui.ToggleVSync);
        Button("Fullscreen", ui.pauseMenu.transform, ui.ToggleFullscreen);
        Button("VHS", ui.pauseMenu.transform, ui.ToggleVHS);
        Button("Quit", ui.pauseMenu.transform, ui.QuitButton);
        ui.volumeSlider = Widget<Slider>("Volume", ui.pauseMenu.transform);
        ui.volumeSlider.value = 1f;
        ui.sensSlider = Widget<Slider>("Sensitivity", ui.pauseMenu.transform);
        // 2 is the same as FirstPersonController's default sensitivity.
        ui.sensSlider.value = 2f;
        ui.vsyncImage = Panel("VSyncTick", ui.pauseMenu.transform);
        // Of the three ticks, only the VSync tick starts hidden.
        ui.vsyncImage.SetActive(false);
        ui.fullscreenImage = Panel("FullscreenTick", ui.pauseMenu.transform);
        ui.vhsImage = Panel("VHSTick", ui.pauseMenu.transform);
        ui.quitScreen = Panel("QuitConfirm", ui.pauseMenu.transform);
        // ConfirmQuit is clickable only while quitScreen and the pause menu above it are both
        // active.
        Button("ConfirmQuit", ui.quitScreen.transform, ui.CloseGame);
        ui.vhsObject = Panel("VHSEffect");
        ui.vhsObject2 = Panel("VHSEffect2");
        ui.vhsObject2.SetActive(false);

        ui.inventoryObject = Panel("Inventory");
        ui.infoText = Panel("InventoryHint", ui.inventoryObject.transform);
        inventoryUI = canvas.AddComponent<InventoryUI>();
        inventoryUI.slotParent = Panel("Slots", ui.inventoryObject.transform).transform;
        inventoryUI.icons = new[] { Icon("Key"), Icon("Flashlight"), Icon("Lighter") };
        // One ItemInfo panel is shared by UI and InventoryUI through this chained assignment.
        ui.infoObject = inventoryUI.infoObject = Panel("ItemInfo", ui.inventoryObject.transform);
        inventoryUI.infoName = Widget<TextMeshProUGUI>("ItemName", ui.infoObject.transform);
        inventoryUI.infoText = Widget<TextMeshProUGUI>("ItemText", ui.infoObject.transform);
        inventoryUI.infoIcon = Widget<Image>("ItemIcon", ui.infoObject.transform);
        ui.useButton = Button("Use", ui.inventoryObject.transform, inventoryUI.UseItem).gameObject;

        // The slot prefab lies outside the scene, as an asset does; Instantiate copies it.
        slotPrefab = new GameObject("Slot");
        var slot = slotPrefab.AddComponent<InventorySlot>();
        // Program reads each slot's icon.sprite, so the slot prefab needs this Image child.
        slot.icon = new GameObject("Icon").AddComponent<Image>();
        slot.icon.transform.SetParent(slotPrefab.transform);
        inventoryUI.slotPrefab = slotPrefab;

        ui.noteScreen = Panel("Note");
        ui.noteScreen.SetActive(false);
        ui.picGui = Widget<RawImage>("NotePicture", ui.noteScreen.transform);
        ui.titleGui = Widget<TextMeshProUGUI>("NoteTitle", ui.noteScreen.transform);
        ui.noteGui = Widget<TextMeshProUGUI>("NoteText", ui.noteScreen.transform);

        ui.fadeObject1 = Panel("OverlayFade");
        ui.fadeImage1 = ui.fadeObject1.AddComponent<RawImage>();
        ui.fadeImage1.color = Color.black;
        ui.fadeObject2 = Panel("CameraFade");
        ui.fadeImage2 = ui.fadeObject2.AddComponent<RawImage>();
        ui.fadeImage2.color = Color.black;
        // Both fades are black; only the overlay fade starts active.
        ui.fadeObject2.SetActive(false);

        ui.staminaGameObject = Panel("Stamina");
        ui.staminaBar = Widget<Image>("StaminaBar", ui.staminaGameObject.transform);
        // The stamina bar starts at its full size of 200 by 20.
        ui.staminaBar.rectTransform.sizeDelta = new Vector2(200, 20);
    }
}
