/*
 * The ambient jobs, played in the scene of example/: the movers, Optimise, LowQualitySound,
 * FPSDisplay, JumpscareWhenVisible and ButtonColour.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AmbientTests
{
    /// <summary>
    /// A point at eye height 1.6 on the x–z plane; the scene helpers place objects at this height
    /// and the asserts compare against it.
    /// </summary>
    static Vector3 Eye(float x, float z) => new Vector3(x, 1.6f, z);
    /// <summary>
    /// Makes a new object named after the component type, at eye height and the given z, then adds
    /// that component to it. MeshRenderer callers reach the object through gameObject.
    /// </summary>
    static T Add<T>(HotelScene s, float z = 0) where T : Component => s.Add(typeof(T).Name, Eye(0, z)).AddComponent<T>();
    /// <summary>
    /// Gives the first such component on an active object. Where a test adds a type more than once,
    /// it keeps its own references instead.
    /// </summary>
    static T Get<T>() where T : Component => Object.FindObjectOfType<T>();

    [Fact]
    public void MoversSlideSpinScrollTrailAndSnap()
    {
        HotelScene.Load(s =>
        {
            var e = Add<EmissiveSphere>(s);
            e.TargetPosOffset = new Vector3(0, 0, 2);
            e.TravelDuration = 2;
            // The fan stands at z 9. At 90 degrees a second about y, one second of play is
            // expected to turn it a quarter turn, to Euler(0, 90, 0).
            var r = Add<Rotate>(s, 9);
            r.RotationSpeed = new Vector3(0, 90, 0);
            Add<MeshRenderer>(s).gameObject.AddComponent<ScrollingMaterial>();
            Add<MeshRenderer>(s).gameObject.AddComponent<WaterScroll>();
            // goFollow is private, so it is set through reflection. The mist stands four units
            // along x from the fog, which is expected three units along after one second.
            typeof(FogMove).GetField("goFollow", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Add<FogMove>(s), s.Add("Mist", Eye(4, 0)));
            // The held item follows the fan, so it is expected to share both its position and its
            // rotation.
            Add<ItemMove>(s).followObject = r.gameObject;
        });
        Transform sphere = Get<EmissiveSphere>().transform, fan = Get<Rotate>().transform, held = Get<ItemMove>().transform;
        // Two frames of half a second. The sphere, given a 2 unit offset along z and 2 seconds of
        // travel, is expected at z 0.5 here.
        Engine.Run(1f, 0.5f);

        Assert.Equal(Eye(0, 0.5f), sphere.position);
        Assert.Equal(Quaternion.Euler(0, 90, 0), fan.rotation);
        Assert.Equal(Vector2.one * 0.5f, Get<ScrollingMaterial>().GetComponent<Renderer>().material.mainTextureOffset);
        Assert.Equal(Vector2.one * 0.05f, Get<WaterScroll>().GetComponent<Renderer>().material.mainTextureOffset);
        Assert.Equal(Eye(3, 0), Get<FogMove>().transform.position);
        Assert.Equal(fan.position, held.position);
        Assert.Equal(fan.rotation, held.rotation);
        // Three seconds in all, at which point the sphere is expected back at its start.
        Engine.Run(2f, 0.5f);
        Assert.Equal(Eye(0, 0), sphere.position);
    }

    [Fact]
    public void SmoothItemMoveClosesTheSameShareAtAnyFrameRate()
    {
        HotelScene.Load(s =>
        {
            var m = Add<ItemMove>(s);
            m.useSmoothMovement = true;
            m.followObject = s.Add("Hand", Eye(2, 0));
            m.followObject.transform.rotation = Quaternion.Euler(0, 90, 0);
        });
        var held = Get<ItemMove>().transform;
        // A frame of ln 2 is expected to close half of each gap: x from 0 to 1 of 2, and yaw from
        // 0 to 45 of 90 degrees. That is a gap shrinking by e to the minus elapsed seconds.
        float ln2 = (float)System.Math.Log(2);
        Engine.Step(ln2);
        Assert.Equal(Eye(1, 0), held.position);
        Assert.Equal(Quaternion.Euler(0, 45, 0), held.rotation);
        // Four frames of ln 2 / 4 then close half of the remaining 1, to 1.5, the same share one
        // frame of ln 2 closes.
        Engine.Run(ln2, ln2 / 4);
        Assert.Equal(Eye(1.5f, 0), held.position);
    }

    [Fact]
    public void OptimiseShowsOnlyRenderersNearAndInView()
    {
        MeshRenderer near = null, far = null, behind = null, off = null;
        HotelScene.Load(s =>
        {
            // Distances along z: 5 in front, 150 in front but too far, and 5 behind.
            near = Add<MeshRenderer>(s, 5); far = Add<MeshRenderer>(s, 150);
            behind = Add<MeshRenderer>(s, -5); off = Add<MeshRenderer>(s, 5);
            // Switched off before the scene starts, this one stands near and in view. It is still
            // expected to stay off after Optimise runs.
            off.enabled = false;
            Add<Optimise>(s);
        });
        Engine.Step();
        Assert.Equal(new[] { true, false, false }, new[] { near.enabled, far.enabled, behind.enabled });

        // Moving the behind renderer 8 in front is expected to switch it on at the next frame.
        behind.transform.position = Eye(0, 8);
        Engine.Step();
        Assert.Equal(new[] { true, false }, new[] { behind.enabled, off.enabled });
    }

    [Fact]
    public void LowQualitySoundFiltersEachSourceOnceLaterOnesToo()
    {
        HotelScene.Load(s => Add<LowQualitySound>(s));
        // One frame first, so that the clip's source below is made only after LowQualitySound has
        // started.
        Engine.Step();
        AudioSource.PlayClipAtPoint(HotelScene.Clip("Creak"), default);
        // A second frame, in which the later source is expected to get its filters too.
        Engine.Step();

        foreach (var a in Object.FindObjectsOfType<AudioSource>())
        {
            // Exactly one filter of each kind per source, so a source seen on several frames is
            // not filtered again.
            Assert.Equal(3000f, Assert.Single(a.GetComponents<AudioLowPassFilter>()).cutoffFrequency);
            Assert.Single(a.GetComponents<AudioDistortionFilter>());
        }
    }

    [Fact]
    public void F3ShowsTheFrameRateAndHidesIt()
    {
        HotelScene.Load(s => Add<FPSDisplay>(s));
        Engine.Step();
        Assert.Empty(GUI.labels);
        Engine.Press(KeyCode.F3);
        // Frames of 0.02 seconds are 1 / 0.02 = 50 frames a second, the rate the label is expected
        // to show.
        Engine.Run(0.2f, 0.02f);
        Assert.Equal(new[] { "FPS: 50" }, GUI.labels);
        Engine.Press(KeyCode.F3);
        Engine.Step();
        Assert.Empty(GUI.labels);
    }

    [Fact]
    public void JumpscarePlaysItsClipsOnlyWhenFirstInView()
    {
        var clips = new[] { HotelScene.Clip("Sting"), HotelScene.Clip("Scream") };
        HotelScene.Load(s =>
        {
            var g = Add<MeshRenderer>(s).gameObject;
            g.AddComponent<AudioSource>();
            g.AddComponent<JumpscareWhenVisible>().jumpscareClips = clips;
        });
        var source = Get<JumpscareWhenVisible>().GetComponent<AudioSource>();
        // Moves the source behind (z -5) or in front (z 5) of the eye, then runs one frame.
        void At(float z) { source.transform.position = Eye(0, z); Engine.Step(); }
        At(-5);
        Assert.Empty(source.oneShots);
        At(5);
        Assert.Equal(clips, source.oneShots);
        // Out of view and back in view a second time, which is expected to play nothing more.
        At(-5);
        At(5);
        // Still the two clips from the first sighting only.
        Assert.Equal(2, source.oneShots.Count);
    }

    [Fact]
    public void ButtonColourTintsOnHoverResetsOnExitAndOnClosing()
    {
        var scene = HotelScene.Load(s =>
        {
            var b = s.buttons["Resume"].gameObject;
            var c = b.AddComponent<ButtonColour>();
            c.graphicTarget = b.AddComponent<Image>();
            c.tmpTarget = s.Add("Text", default, b.transform).AddComponent<TMPro.TextMeshProUGUI>();
        });
        // Past the start-up fade, so Escape opens the pause menu that holds the Resume button.
        Engine.Run(1.1f);
        Engine.Press(KeyCode.Escape);
        Engine.Step();
        var colour = Get<ButtonColour>();
        var e = new PointerEventData();
        void Is(Color c) { Assert.Equal(c, colour.graphicTarget.color); Assert.Equal(c, colour.tmpTarget.color); }

        colour.OnPointerEnter(e);
        Is(Color.red);
        colour.OnPointerExit(e);
        Is(Color.white);
        colour.OnPointerEnter(e);
        // Resuming while still hovered closes the menu, and the colours are expected to go back to
        // white.
        scene.buttons["Resume"].onClick.Invoke();
        Is(Color.white);
    }
}
