/*
 * Story and chase, in the scene of example/: cutscenes and objectives; triggers (stages, controls,
 * reverb, power cut); the hotel owner's bell, chase, kill and respawn; chase music; NPCController.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using KS = HotelKiller.KillerState;

public class StoryAndChaseTests
{
    /// <summary>
    /// Objects placed at Front sit two units ahead of the origin at eye height, where the tests' E
    /// presses are expected to reach them while the player stands at x = 0.
    /// </summary>
    static readonly Vector3 Front = new Vector3(0, 1.6f, 2);
    /// <summary>
    /// Stepping one frame after the press lets the interaction run before the test asserts on it.
    /// </summary>
    static void E() { Engine.Press(KeyCode.E); Engine.Step(); }
    /// <summary>
    /// Moving the player only along x means Go(s, x) lands inside a zone built with Zone at the
    /// same x, and Go(s, 0) leaves every zone again.
    /// </summary>
    static void Go(HotelScene s, float x) { s.player.transform.position = new Vector3(x, 1, 0); Engine.Step(); }
    /// <summary>
    /// The box is a unit-sized trigger centred at height 1, matching the height Go gives the
    /// player.
    /// </summary>
    static T Zone<T>(HotelScene s, float x) where T : Component
    {
        GameObject g = s.Add("Zone", new Vector3(x, 1, 0));
        g.AddComponent<BoxCollider>().isTrigger = true; return g.AddComponent<T>();
    }
    static UnityEvent On(UnityAction a) { var e = new UnityEvent(); e.AddListener(a); return e; }
    /// <summary>
    /// The tag "Killer" and the NavMeshAgent are added before HotelKiller. The state defaults to
    /// Despawned so the owner starts out of play unless a test asks otherwise.
    /// </summary>
    static HotelKiller Owner(HotelScene s, Vector3 p, KS state = KS.Despawned)
    {
        GameObject g = s.AddSolid("Owner", p, new Vector3(.6f, 2, .6f));
        g.tag = "Killer"; g.AddComponent<NavMeshAgent>();
        var o = g.AddComponent<HotelKiller>(); o.currentState = state; return o;
    }

    // Cutscenes and objectives
    [Fact]
    public void TentTalksUntilTheObjectiveIsSetThenPlaysItsCutsceneOnce()
    {
        TentInteraction t = null;
        var s = HotelScene.Load(h =>
        {
            t = h.AddSolid("Tent", Front, Vector3.one).AddComponent<TentInteraction>();
            (t.timeline = t.gameObject.AddComponent<PlayableDirector>()).duration = 2;
            t.requiredObjective = "Sleep"; t.disablePlayerScript = t.enabledPlayerScriptWhenFinished = true;
            // These three fields are private, so reflection sets the dialogue manager and the
            // single line the tent speaks while its objective is not yet met.
            foreach (var (f, v) in new (string, object)[] { ("dialogueManager", h.dialogue), ("characterNames", new[] { "You" }), ("dialogueLines", new[] { "No." }) })
                typeof(TentInteraction).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(t, v);
            Zone<NewObjectiveTrigger>(h, 5).newObjective = "Sleep";
        });
        // The objective is still unset, so E opens the tent's dialogue instead of the cutscene.
        E();
        Assert.True(s.dialogue.IsDialogueActive);
        // The Space press is consumed by the frame stepped inside the next Go call.
        Engine.Press(KeyCode.Space);
        // Entering the zone at x = 5 sets the objective; returning to x = 0 puts the tent back in
        // front.
        Go(s, 5); Go(s, 0);
        Assert.Equal("Sleep", s.gameManager.currentObjective);
        E();
        Assert.True(t.timeline.state == PlayState.Playing && !s.controller.enabled && s.gameManager.cutscenePlaying);
        // Running 2.1 s passes the timeline's 2 s duration, so the finish handling must re-enable
        // the controller.
        Engine.Run(2.1f);
        Assert.True(s.controller.enabled && !s.gameManager.cutscenePlaying);
        // Once the cutscene has played, E falls back to the dialogue, which shows it does not
        // replay.
        E();
        Assert.True(s.dialogue.IsDialogueActive);
        s.gameManager.currentObjective = "Eat";
        Go(s, 5); // the objective trigger fires only once
        Assert.Equal("Eat", s.gameManager.currentObjective);
    }

    [Fact]
    public void CutscenePlaysOnceAndItsSignalsEndItAndLoadTheScene()
    {
        CutsceneInteraction c = null; TimelineLoadScene load = null;
        var s = HotelScene.Load(h =>
        {
            c = h.AddSolid("Cutscene", Front, Vector3.one).AddComponent<CutsceneInteraction>();
            (c.timeline = c.gameObject.AddComponent<PlayableDirector>()).duration = 1;
            c.disablePlayerScript = true;
            load = c.gameObject.AddComponent<TimelineLoadScene>();
        });
        // Running 1.1 s passes the 1 s duration, yet the player stays locked: only EndCutscene, as
        // its signal would call, clears the cutscene.
        E(); Engine.Run(1.1f);
        Assert.True(!s.controller.enabled && s.gameManager.cutscenePlaying);
        s.gameManager.EndCutscene();
        Assert.False(s.gameManager.cutscenePlaying);
        // With sceneName left unset, loading goes to "Hotel".
        load.LoadScene();
        Assert.Equal("Hotel", SceneManager.GetActiveScene().name);
        load.sceneName = "Ending"; load.LoadScene();
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
        // With the controller re-enabled, a second E must not restart the cutscene and disable it
        // again.
        s.controller.enabled = true; E();
        Assert.True(s.controller.enabled);
    }

    // Triggers
    [Fact]
    public void TriggersAdvanceStageShowControlsSetReverbAndCutPower()
    {
        // Counts calls from the repeating trigger; it should reach 2, one per player visit.
        int every = 0;
        GameObject[] st = null; GameObject screen = null, lamp = null; AudioReverbZone reverb = null;
        var s = HotelScene.Load(h =>
        {
            var stages = h.Add("Stages", Vector3.zero).AddComponent<StageManager>();
            stages.stages = st = new[] { h.Add("Stage1", Vector3.zero), h.Add("Stage2", Vector3.zero) };
            // This trigger fires once, so a second visit must not advance past the last stage.
            Zone<GenericTrigger>(h, 3).triggerEvent = On(stages.NextStage);
            var e = Zone<GenericTrigger>(h, 3); e.onlyTriggerOnce = false; e.triggerEvent = On(() => every++);
            // The owner stands inside the zones at x = 3, so any counting of its presence would
            // push every above 2.
            Owner(h, new Vector3(3, 0, 0));
            (screen = h.Add("Controls", Vector3.zero)).AddComponent<KeyToClose>().unpause = true;
            // The controls screen starts hidden; ShowControls activates it, pausing time and the
            // controller.
            screen.SetActive(false);
            Zone<ShowControls>(h, 6).controlsScreen = screen;
            reverb = Zone<ReverbZoneTrigger>(h, 9).gameObject.AddComponent<AudioReverbZone>();
            Zone<PowercutTrigger>(h, 12).powercutScript = h.Add("Power", Vector3.zero).AddComponent<PowercutHandler>();
            (lamp = h.Add("Lamp", Vector3.up * 3)).AddComponent<PowercutAttachment>();
            lamp.AddComponent<Animator>(); lamp.AddComponent<AudioSource>().Play();
            lamp = h.Add("Bulb", Vector3.zero, lamp.transform); lamp.AddComponent<Light>();
            lamp.AddComponent<MeshRenderer>().material.EnableKeyword("_EMISSION");
        });
        Go(s, 3);
        Assert.True(!st[0].activeSelf && st[1].activeSelf);
        Go(s, 6);
        Assert.True(screen.activeSelf && !s.controller.enabled && Time.timeScale == 0);
        // Tab closes the screen, and unpause restores the time scale.
        Engine.Press(KeyCode.Tab);
        // Revisiting the zones at x = 3 and x = 6 must not show the controls again.
        Go(s, 0); Go(s, 3); Go(s, 6);
        Assert.True(!screen.activeSelf && s.controller.enabled && Time.timeScale == 1 && st[1].activeSelf && every == 2);
        // The reverb zone stays off until the player enters its trigger.
        Assert.False(reverb.enabled);
        Go(s, 9);
        Assert.True(reverb.enabled);
        Go(s, 12);
        // The power cut turns the reverb back off and darkens the bulb's light and emission.
        Assert.False(reverb.enabled || lamp.GetComponent<Light>().enabled || lamp.GetComponent<Renderer>().material.IsKeywordEnabled("_EMISSION"));
        // Moves from the bulb to its parent lamp, which holds the Animator and hum that the cut
        // also stops.
        lamp = lamp.transform.parent.gameObject;
        Assert.False(lamp.GetComponent<Animator>().enabled || lamp.GetComponent<AudioSource>().isPlaying);
    }

    // The hotel owner
    [Fact]
    public void BellBringsTheOwnerWhoKillsThePlayerWhoRespawnsAtTheCheckpoint()
    {
        HotelKiller o = null; ReceptionBell bell = null; Transform cp = null; int arrivals = 0;
        var start = new Vector3(8, 0, 12);
        var s = HotelScene.Load(h =>
        {
            (o = Owner(h, start)).gameObject.AddComponent<AudioSource>();
            o.footstepSound = HotelScene.Clip("Step");
            bell = h.AddSolid("Bell", Front, Vector3.one * .3f).AddComponent<ReceptionBell>();
            bell.bellSound = HotelScene.Clip("Ding"); bell.hotelOwner = o;
            bell.walkPoint = h.Add("Desk", new Vector3(6, 0, 8)).transform;
            // On arrival the owner is set to Roaming, from which it must spot the player and
            // switch to chasing.
            bell.eventWhenReached = On(() => { arrivals++; o.currentState = KS.Roaming; });
            cp = h.Add("Checkpoint2", new Vector3(-3, 1, -3)).transform;
        });
        s.gameManager.SetCheckpoint(cp);
        // Two presses ring twice, and each ring gets its own AudioSource carrying the bell clip.
        E(); E();
        Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Count(a => a.clip == bell.bellSound));
        // After 1 s the owner has still not appeared, so the ring is followed by a delay.
        Engine.Run(1f);
        Assert.Equal(KS.Despawned, o.currentState);
        Engine.Run(2.5f);
        Assert.Equal((KS.Chasing, 1), (o.currentState, arrivals));
        // Up to 600 frames are allowed for the catch, the kill and the move to the checkpoint.
        for (int i = 0; i < 600 && s.player.transform.position != cp.position; i++) Engine.Step();
        Assert.True(s.ui.fadeObject2.activeSelf && !s.controller.enabled);
        // The kill also resets the owner to its start position in the Roaming state.
        Assert.Equal((start, KS.Roaming), (o.transform.position, o.currentState));
        // OnFootstep is invoked as an animation event would invoke it, and it must play the step
        // clip as a one-shot.
        o.SendMessage("OnFootstep");
        Assert.Equal(o.footstepSound, o.GetComponent<AudioSource>().oneShots[0]);
    }

    // Chase music
    static ChaseMusic Music(HotelScene h, KS state)
    {
        GameObject g = h.Add("ChaseMusic", Vector3.zero);
        var m = g.AddComponent<ChaseMusic>();
        (m.stingSource, m.musicSource, m.endSource) = (g.AddComponent<AudioSource>(), g.AddComponent<AudioSource>(), g.AddComponent<AudioSource>());
        // The tests compare volumes against 0.8 to tell full music from a fade.
        m.musicVolume = .8f; m.stopWhenMusicStarts = m.useEndSound = true;
        // The owner at z = -14 faces the player across the scene; a wall at z = -6 can block its
        // view.
        Owner(h, new Vector3(0, 0, -14), state); return m;
    }

    [Fact]
    public void ChaseMusicWaitsForSightThenPlaysAndEndChaseFadesIt()
    {
        ChaseMusic m = null; GameObject wall = null;
        HotelScene.Load(h => { m = Music(h, KS.Roaming); wall = h.AddSolid("Wall", new Vector3(0, 1, -6), new Vector3(4, 4, .2f)); });
        // A chase started behind the wall stays silent for 0.5 s, because the sting waits for
        // sight.
        Engine.Step(); m.StartChase(); Engine.Run(.5f);
        Assert.False(m.stingSource.isPlaying);
        // Removing the wall lets the sting start on the next frame, with the music not yet
        // running.
        wall.SetActive(false); Engine.Step();
        Assert.True(m.stingSource.isPlaying && !m.musicSource.isPlaying);
        Engine.Run(1.05f);
        Assert.True(m.musicSource.isPlaying && m.musicSource.volume == .8f);
        // EndChase starts the end sound and fades the music; about 1 s in, the volume is between
        // 0.1 and 0.5, and after another second the music has stopped.
        m.EndChase(); Engine.Run(1.05f);
        Assert.True(m.endSource.isPlaying && m.musicSource.volume is > .1f and < .5f);
        Engine.Run(1f);
        Assert.False(m.musicSource.isPlaying);
    }

    [Fact]
    public void EndChaseBeforeTheOwnerSeesThePlayerStopsTheWaitingStart()
    {
        ChaseMusic m = null; GameObject wall = null;
        HotelScene.Load(h => { m = Music(h, KS.Roaming); wall = h.AddSolid("Wall", new Vector3(0, 1, -6), new Vector3(4, 4, .2f)); });
        // Ending the chase while the start is still waiting for sight must cancel it, so seeing
        // the player later plays nothing.
        Engine.Step(); m.StartChase(); Engine.Run(.5f); m.EndChase();
        wall.SetActive(false); Engine.Run(1.5f);
        Assert.False(m.stingSource.isPlaying || m.musicSource.isPlaying);
    }

    [Fact]
    public void NoChaseMusicWhileTheOwnerIsOutOfPlayOrDeadUntilRespawn()
    {
        ChaseMusic m = null;
        var s = HotelScene.Load(h => m = Music(h, KS.Despawned));
        // While the owner is Despawned, StartChase is ignored.
        Engine.Step(); m.StartChase();
        Engine.Step();
        Assert.False(m.stingSource.isPlaying);
        // HotelKiller.instance is the static set by the owner the helper added.
        HotelKiller.instance.currentState = KS.Roaming;
        m.StartChase(); Engine.Run(1.1f);
        // 40 damage is not lethal, so the music keeps playing at full volume.
        s.controller.TakeDamage(40); Engine.Step();
        Assert.True(m.musicSource.isPlaying && m.musicSource.volume == .8f);
        // The further 60 kills the player; a StartChase right after is ignored, and the music is
        // already fading.
        s.controller.TakeDamage(60);
        m.StartChase(); Engine.Step();
        Assert.True(!m.stingSource.isPlaying && m.musicSource.volume < .8f);
        // After 0.5 s the player has respawned, and StartChase plays the sting again.
        Engine.Run(.5f);
        m.StartChase(); Engine.Step();
        Assert.True(m.stingSource.isPlaying);
        Engine.Run(1.6f); Assert.True(m.musicSource.isPlaying);
        m.DestroyChaseMusic(); Engine.Step();
        // A destroyed Unity object converts to false.
        Assert.False(m);
    }

    // NPCController
    [Fact]
    public void NpcSpawnsTurnsToThePlayerAndBackAndDespawns()
    {
        NPCController n = null; Transform spawn = null;
        HotelScene.Load(h =>
        {
            // The NPC starts far off at z = -50, so the spawn's teleport is what puts it at the
            // spawn point.
            GameObject g = h.Add("Npc", new Vector3(0, 0, -50));
            g.AddComponent<NavMeshAgent>(); g.AddComponent<Animator>();
            (n = g.AddComponent<NPCController>()).animBoolName = "Idle";
            n.despawnPoint = h.Add("Away", new Vector3(0, 0, -60)).transform;
            spawn = h.Add("Spawn", new Vector3(4, 0, 4)).transform;
        });
        float Off(Vector3 d) => Vector3.Angle(n.transform.forward, d);
        Engine.Step(); n.Spawn(spawn);
        Assert.Equal(spawn.position, n.transform.position);
        // One frame after turning toward the player, the NPC is still within 15 degrees of +z, so
        // the turn is gradual.
        n.SetFacingPlayer(true); Engine.Step();
        Assert.True(Off(Vector3.forward) < 15f);
        Engine.Run(3f);
        // From (4, 0, 4), the player near the origin lies along (-1, 0, -1). Facing the player
        // clears the Idle bool, and turning back sets it again.
        Assert.True(Off(new Vector3(-1, 0, -1)) < .2f && !n.GetComponent<Animator>().GetBool("Idle"));
        n.SetFacingPlayer(false); Engine.Run(3f);
        Assert.True(Off(Vector3.forward) < .2f && n.GetComponent<Animator>().GetBool("Idle"));
        n.Despawn();
        Assert.Equal(n.despawnPoint.position, n.transform.position);
    }
}
