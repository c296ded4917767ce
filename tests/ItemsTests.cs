/*
 * Items (pickups, flashlight, lighter, items needed, item cutscene), each played in the scene of
 * example/ with only its own objects added, then the branches it rests on.
 */
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
using static UnityEngine.KeyCode;

public class ItemsTests
{
    /// <summary>
    /// Point 2 units in front of the player at eye height, where pickups are placed for E to reach.
    /// </summary>
    static readonly Vector3 Ahead = new Vector3(0, 1.6f, 2);
    static readonly string[] You = { "You" };
    /// <summary>
    /// Returns the scene together with the object the add callback built during loading.
    /// </summary>
    static (HotelScene, T) Load<T>(System.Func<HotelScene, T> add) { T t = default; var s = HotelScene.Load(x => t = add(x)); return (s, t); }
    static void Tap(KeyCode k) { Engine.Press(k); Engine.Step(); }
    static T AddAhead<T>(HotelScene s, string name) where T : Component => s.AddSolid(name, Ahead, Vector3.one).AddComponent<T>();
    static GameObject Hidden(HotelScene s, string name) { var go = s.Add(name, Vector3.zero); go.SetActive(false); return go; }
    static void Use(HotelScene s, string item) { s.inventoryUI.ChangeSelectedItem(item); s.inventoryUI.UseItem(); }
    static void WhileBlocked(HotelScene s, KeyCode k)
    {
        // Presses the key once while cutscenePlaying is set and once during a one-line dialogue,
        // then closes that dialogue with Space so later presses are not blocked.
        s.gameManager.cutscenePlaying = true; Tap(k); s.gameManager.cutscenePlaying = false;
        s.dialogue.StartDialogue(You, You, null); Tap(k); Tap(Space);
    }
    static void UseSlot(HotelScene s)
    {
        // Selects the first inventory slot and presses Use, using whatever item that slot holds.
        s.inventoryUI.slotParent.GetComponentInChildren<InventorySlot>().SlotClicked(); s.buttons["Use"].onClick.Invoke();
    }
    /// <summary>
    /// Removes the item and presses E again while the pickup is in flight. The item must not come
    /// back, so a pickup in flight cannot be collected twice.
    /// </summary>
    static void PickUpAgainInFlight(HotelScene s, string item) { s.inventory.RemoveItem(item); Tap(E); Assert.False(s.inventory.HasItem(item)); }

    // PickupItem
    [Fact]
    public void PickupAddsItemOnceShowsObjectAndFlies()
    {
        GameObject note = null;
        var scene = HotelScene.Load(s => { s.key.transform.position = Ahead; s.key.optionalSpawnObject = note = Hidden(s, "Note"); });
        // E on the key activates its optional object and adds Key. The prompt stays hidden during
        // the flight, and by 0.5 s the key has reached the player position and been deactivated.
        Tap(E); Assert.True(note.activeSelf); Assert.True(scene.inventory.HasItem("Key"));
        PickUpAgainInFlight(scene, "Key"); Assert.False(scene.prompt.promptObject.activeSelf);
        Engine.Run(0.5f); Assert.False(scene.key.gameObject.activeSelf);
        Assert.Equal(scene.player.transform.position, scene.key.transform.position);
    }

    // PickupFlashlight and Flashlight
    static Light AddFlashlight(HotelScene s)
    {
        GameObject go = s.Add("Flashlight", new Vector3(1, 1, 0));
        var light = go.AddComponent<Light>(); light.enabled = false; go.AddComponent<AudioSource>();
        var torch = go.AddComponent<Flashlight>(); torch.followObject = s.playerCamera.gameObject;
        // The light starts off and the script disabled, so F does nothing until the pickup enables
        // it. Speed 10 drives the rotation catch-up checked later.
        torch.scriptEnabled = false; torch.speed = 10f; torch.toggleSound = HotelScene.Clip("Click");
        var pickup = AddAhead<PickupFlashlight>(s, "TorchPickup");
        pickup.flashlight = torch; pickup.itemName = "Flashlight";
        return light;
    }

    [Fact]
    public void FlashlightTogglesOnFAndFollows()
    {
        var (scene, light) = Load(AddFlashlight);
        // F before pickup leaves the light off; after pickup, F turns it on with a single click
        // sound.
        Tap(F); Assert.False(light.enabled);
        Tap(E); Assert.True(scene.inventory.HasItem("Flashlight"));
        PickUpAgainInFlight(scene, "Flashlight");
        Tap(F); Assert.True(light.enabled);
        Assert.Single(light.GetComponent<AudioSource>().oneShots);

        // Moving the player 1 unit along x moves the light from (1,1,0) to (2,1,0) in that same
        // step. Its rotation takes up to a second to come within 1 degree of the camera.
        scene.player.transform.position += Vector3.right;
        Engine.MoveMouse(45, 0); Engine.Step();
        Assert.Equal(new Vector3(2, 1, 0), light.transform.position);
        Engine.Run(1f);
        Assert.True(Quaternion.Angle(light.transform.rotation, scene.playerCamera.transform.rotation) < 1f);
        Tap(F); Assert.False(light.enabled);
    }

    [Fact]
    public void FlashlightBlockedInCutsceneDialogueNote()
    {
        var (scene, light) = Load(AddFlashlight);
        // With the script on, F is ignored during the cutscene and the dialogue and works
        // afterwards. It is also ignored while a note is displayed, so the light stays on.
        light.GetComponent<Flashlight>().scriptEnabled = true;
        WhileBlocked(scene, F);
        Assert.False(light.enabled);
        Tap(F); Assert.True(light.enabled);
        scene.ui.DisplayNote("Note", "1234", null, null);
        Tap(F); Assert.True(light.enabled);
    }

    // PickupLighter and Lighter
    static Lighter AddLighter(HotelScene s)
    {
        // The hand is a child of the camera. The lighter object starts hidden and the script off
        // until pickup.
        GameObject hand = s.Add("LighterHand", Vector3.zero, s.playerCamera.transform);
        hand.AddComponent<Animator>();
        var lighter = hand.AddComponent<Lighter>(); lighter.scriptEnabled = false;
        lighter.lighterObject = Hidden(s, "Lighter");
        lighter.pointLightAnimator = s.Add("PointLight", Vector3.zero).AddComponent<Animator>();
        lighter.lighterSource = hand.AddComponent<AudioSource>();
        lighter.equipSound = HotelScene.Clip("Flick"); lighter.unequipSound = HotelScene.Clip("Close");
        var pickup = AddAhead<PickupLighter>(s, "LighterPickup");
        pickup.lighterScript = lighter; pickup.itemName = "Lighter";
        return lighter;
    }

    [Fact]
    public void LighterEquipsByEventsAndUnequips()
    {
        var (scene, lighter) = Load(AddLighter);
        var (anim, source) = (lighter.GetComponent<Animator>(), lighter.lighterSource);
        // X before pickup does nothing; after pickup, X sets only the Equip trigger.
        Tap(X); Tap(E); PickUpAgainInFlight(scene, "Lighter"); Tap(X);
        Assert.Equal(new[] { "Equip" }, anim.triggers);

        // The animation events are sent by hand, and while equipping is set X adds no trigger. The
        // second ToggleEquipping ends equipping, leaving the lighter shown and its source playing.
        foreach (var e in new[] { "ToggleEquipping", "ToggleActive", "EquipSounds" }) lighter.SendMessage(e);
        Tap(X); Assert.Single(anim.triggers);
        foreach (var e in new[] { "ToggleEquipped", "ToggleEquipping" }) lighter.SendMessage(e);
        Assert.True(lighter.lighterObject.activeSelf); Assert.True(source.isPlaying);

        // Unequip sets its trigger, fades the point light, stops the source and adds the unequip
        // one-shot after the equip one.
        Tap(X); Assert.Equal(new[] { "Equip", "Unequip" }, anim.triggers);
        Assert.Equal(new[] { "FadeOut" }, lighter.pointLightAnimator.triggers);
        Assert.False(source.isPlaying);
        Assert.Equal(new[] { lighter.equipSound, lighter.unequipSound }, source.oneShots);
    }

    [Fact]
    public void LighterBlockedPausedCutsceneDialogue()
    {
        var (scene, lighter) = Load(AddLighter);
        lighter.scriptEnabled = true;
        // X is pressed with time stopped, then during a cutscene and a dialogue, and none of the
        // three presses sets a trigger.
        Time.timeScale = 0f; Tap(X); Time.timeScale = 1f;
        WhileBlocked(scene, X);
        Assert.Empty(lighter.GetComponent<Animator>().triggers);
    }

    // PickupItemSpawnObject
    [Fact]
    public void SpawnPickupFliesAsTrigger()
    {
        PickupItemSpawnObject tape = null;
        var scene = HotelScene.Load(s => { tape = AddAhead<PickupItemSpawnObject>(s, "Tape"); tape.itemName = "Tape"; tape.spawnObject = Hidden(s, "Ghost"); });
        // Picking up the tape adds it and shows the spawn object. Its collider becomes a trigger
        // for the flight, and the tape is deactivated by 0.5 s.
        Tap(E); Assert.True(scene.inventory.HasItem("Tape")); Assert.True(tape.spawnObject.activeSelf);
        Assert.True(tape.GetComponent<Collider>().isTrigger);
        Engine.Run(0.5f); Assert.False(tape.gameObject.activeSelf);
    }

    // NeedItemInteraction
    static NeedItemInteraction AddPadlock(HotelScene s)
    {
        // Padlock ahead of the player that needs Key, with a one-line dialogue for when it is
        // missing.
        var padlock = AddAhead<NeedItemInteraction>(s, "Padlock");
        padlock.itemNeeded = "Key"; padlock.characterNames = padlock.dialogueLines = You;
        return padlock;
    }

    [Fact]
    public void NeedItemRightItemRemoved()
    {
        var (scene, padlock) = Load(AddPadlock);
        // E with the key opens the inventory aimed at the padlock. Using the slot removes Key,
        // closes the inventory and leaves control on.
        scene.inventory.AddItem("Key", ""); Tap(E);
        Assert.Same(padlock.gameObject, scene.ui.InventoryObject());
        UseSlot(scene); Assert.False(scene.inventory.HasItem("Key")); Assert.False(scene.ui.invOpen);
        Assert.True(scene.controller.enabled);
    }

    [Fact]
    public void NeedItemWrongOrNoItem()
    {
        var (scene, padlock) = Load(AddPadlock);
        // Without the key, OnInteract gives the dialogue. With it, the inventory opens, and using
        // another item plays the wrong-item sound once and leaves the inventory open with Key
        // kept.
        Engine.Step(); padlock.OnInteract();
        Assert.True(scene.dialogue.IsDialogueActive);

        scene.inventory.AddItem("Key", ""); padlock.OnInteract();
        Use(scene, "Lighter");
        Assert.Equal(new[] { scene.inventory.wrongItemSound }, scene.inventory.audioSource.oneShots);
        Assert.True(scene.ui.invOpen); Assert.True(scene.inventory.HasItem("Key"));
    }

    // ItemCutscene
    static ItemCutscene AddAltar(HotelScene s)
    {
        var altar = AddAhead<ItemCutscene>(s, "Altar");
        // Altar that needs Key and removes it, then plays a 2 s timeline and takes control for its
        // length.
        altar.itemNeeded = "Key"; altar.removeItem = altar.disablePlayerScript = altar.enabledPlayerScriptWhenFinished = true;
        altar.cutscene = s.Add("Timeline", Vector3.zero).AddComponent<PlayableDirector>();
        altar.cutscene.duration = 2; altar.characterNames = altar.dialogueLines = You;
        return altar;
    }

    [Fact]
    public void ItemCutsceneHoldsPlayerForDuration()
    {
        var (scene, altar) = Load(AddAltar);
        // Using the key plays the timeline and removes Key. From the next step control is off and
        // cutscenePlaying is set; control is still off at 1.9 s and back just after 2 s.
        scene.inventory.AddItem("Key", ""); Tap(E);
        UseSlot(scene);
        Assert.Equal(PlayState.Playing, altar.cutscene.state); Assert.False(scene.inventory.HasItem("Key"));
        Engine.Step(); Assert.False(scene.controller.enabled); Assert.True(scene.gameManager.cutscenePlaying);
        Engine.Run(1.9f); Assert.False(scene.controller.enabled);
        Engine.Run(0.2f); Assert.True(scene.controller.enabled); Assert.False(scene.gameManager.cutscenePlaying);
    }

    [Fact]
    public void ItemCutsceneWrongOrNoItem()
    {
        var (scene, altar) = Load(AddAltar);
        // Without the key the altar gives dialogue. A wrong item plays one wrong-item sound and
        // leaves the timeline not playing.
        Engine.Step(); altar.OnInteract();
        Assert.True(scene.dialogue.IsDialogueActive);

        scene.inventory.AddItem("Key", ""); altar.OnInteract();
        Use(scene, "Lighter"); Assert.Single(scene.inventory.audioSource.oneShots);
        Assert.NotEqual(PlayState.Playing, altar.cutscene.state);
    }
}
