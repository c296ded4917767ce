/*
 * Doors and the building, played on the scene of example/: per job one test of the
 * whole job, then tests of the branches it rests on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static UnityEngine.Engine;
using static UnityEngine.KeyCode;
using static Xunit.Assert;

public class DoorsAndBuildingTests
{
    /// <summary>
    /// Loads the scene with the extra objects and steps one frame so they are live before the test
    /// presses anything.
    /// </summary>
    static HotelScene L(Action<HotelScene> add) { var s = HotelScene.Load(add); Step(); return s; }
    /// <summary>
    /// A pressed key takes effect on the following step, so each press is paired with one step.
    /// </summary>
    static void E(KeyCode k = KeyCode.E) { Press(k); Step(); }
    /// <summary>
    /// True when any audio source in the scene has the clip assigned, which catches clips played as
    /// a source's main clip rather than as one-shots.
    /// </summary>
    static bool Played(AudioClip c) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.clip == c);
    /// <summary>
    /// Places a unit cube with an audio source at (x, 1.6, 2), in front of the player when x is 0,
    /// and adds the component under test.
    /// </summary>
    static T Front<T>(HotelScene s, float x = 0) where T : Component
    {
        var g = s.AddSolid("Thing", V(x, 1.6f, 2), Vector3.one); g.AddComponent<AudioSource>(); return g.AddComponent<T>();
    }
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    static void At(HotelScene s, float x, float y, float z) => s.player.transform.position = V(x, y, z);
    /// <summary>
    /// Door rotations the swing tests expect: a 90 degree turn about y for open, no turn for shut.
    /// </summary>
    static readonly Quaternion Open = Quaternion.Euler(0, 90, 0), Shut = Quaternion.identity;
    static readonly string[] Line = { "Locked." };
    /// <summary>
    /// Puts the player at (0,1,4), where E reaches the scene's locked door.
    /// </summary>
    static HotelScene AtDoor() { var s = L(null); At(s, 0, 1, 4); return s; }

    // DoorScript
    [Fact]
    public void LockedDoorTellsThenTakesKeyViaInventoryAndSwings()
    {
        // The first E shows the locked line and plays its sound. Space ends the dialogue; then,
        // with the key held, E opens the inventory, and the Use button unlocks the door and takes
        // the key. Each later E swings the door in under 1.1 s: open, then shut.
        var s = AtDoor();
        E(); True(s.dialogue.IsDialogueActive && Played(s.door.lockedSound));
        E(Space); s.inventory.AddItem("Key", ""); E(); True(s.ui.invOpen);
        s.inventoryUI.ChangeSelectedItem("Key"); s.buttons["Use"].onClick.Invoke();
        False(s.door.locked || s.inventory.HasItem("Key"));
        E(); Run(1.1f); Equal(Open, s.door.transform.rotation);
        E(); Run(1.1f); Equal(Shut, s.door.transform.rotation);
    }

    /// <summary>
    /// Using the flashlight on the door leaves it locked, keeps the key and the inventory open, and
    /// plays the wrong-item sound as the only one-shot.
    /// </summary>
    [Fact]
    public void WrongItemOnTheAimedDoorKeepsItLockedWithKeyHeldAndInventoryOpen()
    {
        var s = AtDoor();
        s.inventory.AddItem("Key", ""); s.inventory.AddItem("Flashlight", ""); E();
        s.inventoryUI.ChangeSelectedItem("Flashlight"); s.buttons["Use"].onClick.Invoke();
        True(s.door.locked && s.inventory.HasItem("Key") && s.ui.invOpen);
        Equal(s.inventory.wrongItemSound, s.inventory.audioSource.oneShots.Single());
    }

    /// <summary>
    /// With the inventory UI off, E alone unlocks when the key is held, and removeKey false leaves
    /// the key in the inventory.
    /// </summary>
    [Fact]
    public void NoInventoryUIUnlocksAtOnceKeepsKeyUnlessRemoveKey()
    {
        var s = AtDoor();
        s.ui.useInventoryUI = s.door.removeKey = false; s.inventory.AddItem("Key", ""); E();
        True(!s.door.locked && !s.ui.invOpen && s.inventory.HasItem("Key"));
    }

    /// <summary>
    /// A 3×2×3 trigger on the door reacts to the killer-tagged owner. Moving in from z=12 to z=7
    /// opens the door within 0.6 s. It is still open at 4.6 s and shut by 6.2 s, so the 5 s timer
    /// closes it even while the owner stays.
    /// </summary>
    [Fact]
    public void KillerOpensDoorThatShutsAfter5sOrWhenItLeaves()
    {
        Transform k = null; var s = L(x =>
        {
            var o = x.AddSolid("Owner", V(0, 1, 12), V(.6f, 2, .6f)); o.tag = "Killer"; o.AddComponent<NavMeshAgent>(); k = o.transform;
            var t = x.door.gameObject.AddComponent<BoxCollider>(); t.isTrigger = true; t.size = V(3, 2, 3);
        });
        var door = s.door.transform;
        k.position = V(0, 1, 7); Run(0.6f); True(door.rotation == Open && Played(s.door.openSound));
        Run(4f); Equal(Open, door.rotation);
        Run(1.6f); Equal(Shut, door.rotation);
        // Leaving for a step and coming back reopens the door. Stepping to z=9.5 instead shuts it
        // within 0.6 s, without waiting for the timer.
        k.position = V(0, 1, 12); Step(); k.position = V(0, 1, 7); Run(0.6f); Equal(Open, door.rotation);
        k.position = V(0, 1, 9.5f); Run(0.6f); Equal(Shut, door.rotation);
    }

    [Fact]
    public void ToggleInteractionIgnoresPlayerForceOpenSnapsOpen()
    {
        var s = AtDoor();
        // With interaction toggled off, E gives neither dialogue nor prompt. ForceOpen sets the
        // open rotation at once without running frames, and toggling back restores the locked
        // dialogue with the door still locked.
        s.door.ToggleInteraction(); E(); False(s.dialogue.IsDialogueActive || s.prompt.promptObject.activeSelf);
        s.door.ForceOpen(); Equal(Open, s.door.transform.rotation);
        s.door.ToggleInteraction(); E(); True(s.dialogue.IsDialogueActive && s.door.locked);
    }

    // LockedFromSide
    [Fact]
    public void SideDoorUnlocksOnlyFromInsideAreaThenSwings()
    {
        // The unlock area is a 2×2×1 box at (0,1,1). From the start position E only gives the
        // locked line. From inside the area E unlocks and plays the unlock sound, yet the door
        // stays shut until a further E swings it open.
        LockedFromSide d = null; var s = L(x =>
        {
            d = Front<LockedFromSide>(x); d.locked = true; d.names = d.lines = Line; d.unlockSound = HotelScene.Clip("Unlock");
            d.unlockArea = x.AddSolid("Inside", V(0, 1, 1), V(2, 2, 1)).GetComponent<Collider>();
        });
        E(); True(s.dialogue.IsDialogueActive && d.locked);
        E(Space); At(s, 0, 1, 1); E(); True(!d.locked && Played(d.unlockSound));
        Run(1.1f); Equal(Shut, d.transform.rotation);
        E(); Run(1.1f); Equal(Open, d.transform.rotation);
    }

    // FrontDoorExit and TeleportInteraction: both to (10,1,10), ambience at 0.5
    static void Teleports(HotelScene s, AudioClip ambience)
    {
        // E starts the fade and takes control away. By 0.6 s the player is at the teleport point
        // with the new ambience at volume 0.5, and by 2.1 s control is back and the fade object
        // hidden.
        E(); True(s.ui.fadeObject2.activeSelf && !s.controller.enabled);
        Run(0.6f); Equal(V(10, 1, 10), s.player.transform.position);
        Equal(ambience, s.audioManager.ambienceSource.clip); Equal(0.5f, s.audioManager.ambienceSource.volume);
        Run(1.5f); True(s.controller.enabled && !s.ui.fadeObject2.activeSelf);
    }
    static T Teleporter<T>(HotelScene x, AudioClip ambience) where T : Component
    {
        // dynamic lets one helper set the same-named teleport and ambience fields on either
        // component type.
        dynamic t = Front<T>(x);
        t.teleportPoint = x.Add("There", V(10, 1, 10)).transform; t.changeAmbience = true; t.newAmbience = ambience; t.ambienceVolume = 0.5f;
        return t;
    }

    [Fact]
    public void FrontDoorTakesKeyThenTeleportsWithFades()
    {
        FrontDoorExit f = null; var street = HotelScene.Clip("Street");
        var s = L(x => { f = Teleporter<FrontDoorExit>(x, street); f.keyName = "Key"; f.unlockSound = street; });
        // The key is taken on the first E, and the unlock clip plays as a one-shot on the door's
        // own source before the shared fade and teleport sequence.
        s.inventory.AddItem("Key", ""); E(); False(s.inventory.HasItem("Key"));
        Contains(street, f.GetComponent<AudioSource>().oneShots);
        Teleports(s, street);
    }

    [Fact]
    public void FrontDoorWithoutKeyStopsTimeForDialogueOnce()
    {
        FrontDoorExit f = null; var s = L(x => f = Front<FrontDoorExit>(x));
        // The dialogue fields are non-public, so they are set by reflection before the first E.
        void Set(string name, object v) => f.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(f, v);
        Set("characterNames", new[] { "You", "You" }); Set("dialogueLines", new[] { "Locked.", "A key?" }); Set("pauseGame", true);
        // With pauseGame set, the first E stops time. Space moves to the second line, and a
        // further E leaves that line showing instead of starting the dialogue over.
        E(); Equal(0f, Time.timeScale);
        E(Space); E(); Equal("A key?", s.dialogue.lineText.text);
    }

    [Fact]
    public void TeleportFadesMovesPlayerSwapsAmbience()
    {
        var cellar = HotelScene.Clip("Cellar"); Teleports(L(x => Teleporter<TeleportInteraction>(x, cellar)), cellar);
    }

    // Keypad: KeypadNote, KeypadMain, KeypadButton (0-9 digits, 10 clear, 11 enter)
    static KeypadMain Pad(HotelScene x, GameObject[] b)
    {
        // Keypad with code 6503 that unlocks the scene's door, with its own virtual camera, code
        // text and twelve buttons.
        var k = Front<KeypadMain>(x);
        k.unlockCode = "6503"; k.unlockDoor = x.door; k.names = k.lines = Line;
        k.keypadCam = x.Add("Cam", default).AddComponent<CinemachineVirtualCamera>();
        k.codeText = x.Add("Code", default).AddComponent<TextMeshPro>();
        for (int i = 0; i < 12; i++)
        {
            var p = x.Add("Key" + i, default).AddComponent<KeypadButton>();
            // Math.Max(0, i - 9) maps 0..9 to type 0 (digit), 10 to type 1 and 11 to type 2,
            // matching the clear and enter indexes; inputNumber keeps i.
            p.keypadScript = k; p.buttonType = (KeypadButton.inputType)Math.Max(0, i - 9); p.inputNumber = i; b[i] = p.gameObject;
        }
        return k;
    }
    /// <summary>
    /// Clicks go through SendMessage to OnMouseDown, the same entry point a mouse press uses.
    /// </summary>
    static void Click(GameObject[] b, params int[] i) { foreach (int n in i) b[n].SendMessage("OnMouseDown"); }

    [Fact]
    public void KeypadOpensAfterNoteRightCodeUnlocksDoorForGood()
    {
        var b = new GameObject[12]; KeypadMain k = null;
        var s = L(x => { k = Pad(x, b); var n = Front<KeypadNote>(x, 3); n.keypad = k; n.noteText = "Code 6503"; });
        // Before the note is read, the keypad only gives dialogue. Reading the note from x=3 shows
        // the code in red bold. After Tab, E at the keypad raises its camera priority to 100,
        // removes control and frees the cursor.
        E(); True(s.dialogue.IsDialogueActive);
        E(Space); At(s, 3, 1, 0); E(); Contains("<color=#FF0000><b>6503</b></color>", s.ui.noteGui.text);
        E(Tab); At(s, 0, 1, 0); E();
        True(k.keypadCam.Priority == 100 && !s.controller.enabled && Cursor.lockState == CursorLockMode.None);
        // Five digits give "6503", so the fifth digit is not added.
        Click(b, 6, 5, 0, 3, 9); Equal("6503", k.codeText.text);
        // Enter with the right code shows SUCCESS without the wrong-item sound, unlocks the door
        // and hands back control. A later E does not bring the keypad camera back.
        Click(b, 11); Equal("SUCCESS", k.codeText.text);
        DoesNotContain(s.inventory.wrongItemSound, s.inventory.audioSource.oneShots);
        True(!s.door.locked && s.controller.enabled && k.keypadCam.Priority == 0);
        E(); Equal(0, k.keypadCam.Priority);
    }

    [Fact]
    public void KeypadClearsWrongCodeFlashesIncorrectEscapeLeaves()
    {
        var b = new GameObject[12]; KeypadMain k = null;
        var s = L(x => { k = Pad(x, b); k.canUse = true; });
        // With canUse set but the keypad not entered, clicks change nothing. After E, pressing 1
        // then clear empties the text. Pressing 1, 2 and enter shows INCORRECT, which clears after
        // 1.1 s. Escape returns control, drops the camera, keeps the door locked and does not open
        // the pause menu.
        Run(1.1f); Click(b, 1); NotEqual("1", k.codeText.text);
        E(); Click(b, 1, 10); Equal("", k.codeText.text);
        Click(b, 1, 2, 11); Equal("INCORRECT", k.codeText.text);
        Run(1.1f); Equal("", k.codeText.text);
        E(Escape); True(s.controller.enabled && k.keypadCam.Priority == 0 && s.door.locked && !s.ui.paused);
    }

    // Drawer
    [Fact]
    public void DrawerSlidesOpenAndShutIgnoringPressesMidSlide()
    {
        Drawer d = null; L(x => { d = Front<Drawer>(x); d.openPosition = V(0, 1.6f, 1.5f); });
        // The drawer starts at local (0,1.6,2). The second E arrives mid-slide and is ignored, so
        // one press opens it within 0.6 s and the next slides it back.
        E(); E(); Run(0.6f); Equal(d.openPosition, d.transform.localPosition);
        E(); Run(0.6f); Equal(V(0, 1.6f, 2), d.transform.localPosition);
    }

    // Trapdoor
    [Theory, InlineData(false), InlineData(true)]
    public void TrapdoorSwingsWithSoundShutsUnlessStayOpen(bool stayOpen)
    {
        // Open means 90 degrees about x. Each case opens within 1.1 s with the creak as a
        // one-shot, and a second E shuts it only when stayOpen is false.
        Trapdoor t = null; var open = Quaternion.Euler(90, 0, 0);
        L(x => { t = Front<Trapdoor>(x); t.sound = HotelScene.Clip("Creak"); t.stayOpen = stayOpen; });
        E(); Run(1.1f); Equal(open, t.transform.rotation);
        Contains(t.sound, t.GetComponent<AudioSource>().oneShots);
        E(); Run(1.1f); Equal(stayOpen ? open : Shut, t.transform.rotation);
    }

    // ToiletScript
    [Fact]
    public void ToiletLidTogglesNotWhileAnimationPlays()
    {
        ToiletScript t = null; Animator a = null;
        L(x =>
        {
            t = Front<ToiletScript>(x); a = t.gameObject.AddComponent<Animator>();
            t.openClip = HotelScene.Clip("Up"); t.closeClip = HotelScene.Clip("Down");
        });
        // At 40% of ToiletOpening, E is ignored and Open stays true. At the end of the clip, E
        // closes the lid, giving the open then close one-shots in order.
        E(); a.Play("ToiletOpening", 0, 0.4f); E(); True(a.GetBool("Open"));
        a.Play("ToiletOpening", 0, 1f); E(); False(a.GetBool("Open"));
        Equal(new[] { t.openClip, t.closeClip }, t.GetComponent<AudioSource>().oneShots);
    }

    // Ladder and LadderTop: bottom (0,1,1), top (0,5,1), off (0,5,2)
    static Ladder ladder;
    /// <summary>
    /// Builds a ladder ahead of the player with its three points, places the player, runs the start
    /// action, then records the position after each of 200 steps. It keeps the ladder in a static
    /// field so start actions can reach it, and asserts that control and the cutscene flag are
    /// restored by the end.
    /// </summary>
    static List<Vector3> Climb(Action<HotelScene> start, float x = 0, float y = 1, float z = 0)
    {
        var s = L(h =>
        {
            ladder = Front<Ladder>(h); ladder.player = h.player;
            ladder.bottomPoint = h.Add("Bottom", V(0, 1, 1)).transform;
            ladder.topPoint = h.Add("Top", V(0, 5, 1)).transform;
            ladder.offPoint = h.Add("Off", V(0, 5, 2)).transform;
        });
        At(s, x, y, z); start(s); var path = new List<Vector3>();
        for (int i = 0; i < 200; i++) { Step(); path.Add(s.player.transform.position); }
        True(s.controller.enabled && !s.gameManager.cutscenePlaying);
        return path;
    }

    [Fact]
    public void LadderFromBelowGoesBottomTopOffWithoutControl()
    {
        // From (0,1,0), E starts the climb as a cutscene with control off. The path must pass the
        // bottom and top points and end at the off point.
        var path = Climb(s => { E(); True(!s.controller.enabled && s.gameManager.cutscenePlaying); });
        Contains(V(0, 1, 1), path); Contains(V(0, 5, 1), path); Equal(V(0, 5, 2), path.Last());
    }

    [Fact]
    public void LadderFromAboveGoesTopThenBottom()
    {
        // From (0,5,2), the climb passes the top point and ends at the bottom point.
        var path = Climb(s => ladder.OnInteract(), 0, 5, 2);
        Contains(V(0, 5, 1), path); Equal(V(0, 1, 1), path.Last());
    }

    [Fact]
    public void LadderTopPushesPlayerOffAndGivesControl()
    {
        var s = L(x => { var t = x.Add("Top", V(0, 5, 3)); t.AddComponent<BoxCollider>().isTrigger = true; t.AddComponent<LadderTop>(); });
        // The player is placed in the trigger at (0,5,3) with control off. In one step LadderTop
        // restores control and moves the player 0.5 along z to (0,5,3.5).
        s.controller.enabled = false; At(s, 0, 5, 3); Step();
        True(s.controller.enabled && s.player.transform.position == V(0, 5, 3.5f));
    }

    // Elevator, ElevatorFloorButton, ElevatorCall: floors at heights 0, 8 and 16
    static Elevator Lift(HotelScene x)
    {
        // Lift at (10,0,0) with floors 8 units apart, at heights 0, 8 and 16.
        var e = x.Add("Lift", V(10, 0, 0)).AddComponent<Elevator>(); e.gameObject.AddComponent<Animator>();
        e.floor1Position = V(10, 0, 0); e.floor2Position = V(10, 8, 0); e.floor3Position = V(10, 16, 0);
        return e;
    }

    [Fact]
    public void ButtonAndCallCloseWaitForClosedEventMoveOpen()
    {
        Elevator e = null; ElevatorCall call = null;
        L(x =>
        {
            var b = Front<ElevatorFloorButton>(x); b.elevatorScript = e = Lift(x); b.moveToFloor = ElevatorFloorButton.FloorNumber.Floor2;
            call = x.Add("HallCall", default).AddComponent<ElevatorCall>(); call.elevatorScript = e;
        });
        var a = e.GetComponent<Animator>();
        // The floor-2 button closes, moves and opens the car within 1.7 s. After ToggleClosedEvent
        // is sent once, a hall call does not move the car for 1 s. Sending it again lets the car
        // reach floor 1 after more than 4.5 s and by 5.1 s, with a second Close and Open.
        E(); Run(1.7f); Equal(e.floor2Position, e.transform.position); Equal(new[] { "Close", "Open" }, a.triggers);
        e.SendMessage("ToggleClosedEvent"); call.OnInteract(); Run(1f); Equal(e.floor2Position, e.transform.position);
        e.SendMessage("ToggleClosedEvent"); Run(3.5f); NotEqual(e.floor1Position, e.transform.position);
        Run(0.6f); Equal(e.floor1Position, e.transform.position); Equal(4, a.triggers.Count);
    }

    [Fact]
    public void ElevatorIgnoresRequestsWhileMovingOrAtFloor()
    {
        Elevator e = null; L(x => e = Lift(x));
        // A call to the floor the car is at is ignored, and requests made while it moves to floor
        // 3 are dropped. The car ends at floor 3 with one Close and one Open.
        e.CallElevator(e.floor1Position); e.MoveToFloor(e.floor3Position); Run(1f);
        e.CallElevator(e.floor1Position); e.MoveToFloor(e.floor2Position); Run(3f);
        Equal(e.floor3Position, e.transform.position); Equal(new[] { "Close", "Open" }, e.GetComponent<Animator>().triggers);
    }
}
