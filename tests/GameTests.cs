/*
 * Checks the example's scenes end to end: every fact opens a scene, drives it only through Input
 * and Engine.Run, and reads the result back from objects found by name in Engine.Objects.
 * Engine.Open clears the previous scene's objects and coroutines, so each fact starts from a fresh
 * build. The engine and input are static, which is why the facts must not run at the same time.
 * Timings are whole 0.02 s frames, so every duration below is a frame count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One engine runs the scenes, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens a scene of the example and plays it with the mouse, as a player does. The plug stands at
// the screen's centre when a scene opens; 60 pixels are one world unit at the camera's size of 5.
public class GameTests
{
    /// <summary>
    /// The screen centre is (400, 300) pixels on the stub's 800 by 600 screen.
    /// </summary>
    const float CentreX = Screen.width / 2f, CentreY = Screen.height / 2f;

    static void Open(string scene)
    {
        // Registering again only overwrites the same dictionary entries, so every fact can do it.
        Scenes.Register();
        Engine.Open(scene);
    }

    /// <summary>
    /// First throws when no object has the name. With duplicate names it returns the earliest
    /// created object.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    static Vector3 PlugPosition => Find("Plug").transform.position;

    // A press where the plug stands on screen, then the cursor held the given pixels away from it.
    static void Drag(float x, float y)
    {
        // Only x and y of this offset are used. The camera's z of -10 drops out, and the plug's
        // world offset becomes pixels from the screen centre.
        Vector3 seen = (PlugPosition - Find("Main Camera").transform.position) * 60;
        Input.MoveMouse(CentreX + seen.x, CentreY + seen.y);
        Input.PressMouse();
        // The press flag is cleared at the end of each frame, so one frame is run while the cursor
        // is still on the plug.
        Engine.Run(0.02f);
        // The cursor is then held x, y pixels away. Drag(120, 0), for example, holds it 2 units to
        // the right.
        Input.MoveMouse(CentreX + seen.x + x, CentreY + seen.y + y);
    }

    [Fact]
    public void IntroLoadsRoom01WhenTheVideoHasPlayed()
    {
        Open("Intro");
        // 3.98 s is 199 frames, and two more frames follow, so the scene change is pinned between
        // those frames.
        Engine.Run(3.98f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Engine.Run(0.04f);
        Assert.Equal("Room_01", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OnlyAPressOnThePlugDragsItTowardTheHeldCursorUntilRelease()
    {
        Open("Room_01");
        // The press is 60 pixels, one unit, right of the plug and not on it, so the plug must stay
        // at x = 0.
        Input.MoveMouse(CentreX + 60, CentreY);
        Input.PressMouse();
        Engine.Run(1);
        Assert.Equal(0, PlugPosition.x);

        Input.ReleaseMouse();
        // A frame after the release clears the release flag before the next drag.
        Engine.Run(0.02f);
        Drag(120, 0);
        Engine.Run(1);
        Assert.InRange(PlugPosition.x, 0.9f, 1);
        Assert.Equal(0, PlugPosition.y);

        Input.ReleaseMouse();
        Engine.Run(0.02f);
        Vector3 released = PlugPosition;
        Engine.Run(1);
        Assert.Equal(released, PlugPosition);

        // Just beyond the dead zone the plug keeps the level's floor speed on both axes.
        Find("Level").GetComponent<Orquestator>()._minSpeed = 2;
        // The cursor is one unit right and one unit down from the plug.
        Drag(60, -60);
        Engine.Run(0.02f);
        Assert.Equal(new Vector2(2, -2), Find("Plug").GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void CordCountsDownByThePathTravelledAndItsPitchRises()
    {
        Open("Room_01");
        Orquestator level = Find("Level").GetComponent<Orquestator>();
        AudioSource cord = Find("Level").GetComponent<AudioSource>();
        // Scripts only start inside Run, so the length text is read after one frame.
        Engine.Run(0.02f);
        Assert.Equal("20.0 m", level._length.text);

        Drag(240, 0);
        Engine.Run(5);
        Assert.Equal("18.0 m", level._length.text);
        float pitch = cord.pitch;
        Assert.True(pitch > level._initialPitch);

        // Back to where it started: the straight line is nothing, the path is twice as long.
        Input.MoveMouse(CentreX - 240, CentreY);
        Engine.Run(5);
        Assert.InRange(PlugPosition.x, -0.1f, 0.1f);
        Assert.Equal("16.0 m", level._length.text);
        Assert.True(cord.pitch > pitch);
    }

    // Frames of the plug light's half cycle, and its brightest and dimmest reading, over 8 s.
    static (int half, float max, float min) Pulse()
    {
        // Transform.Find searches only direct children, so this is the plug's own light and not
        // the bulb's.
        Light light = Find("Plug").transform.Find("light").GetComponent<Light>();
        List<float> seen = new List<float>();
        // 400 frames are 8 s of readings.
        for (int i = 0; i < 400; i++)
        {
            Engine.Run(0.02f);
            seen.Add(light.intensity);
        }
        // A turn is a frame where the slope changes sign; a flat step gives a product of zero and
        // is not counted. With turns at 50, 150 and 250, half is 100.
        List<int> turns = Enumerable.Range(1, seen.Count - 2).Where(i => (seen[i] - seen[i - 1]) * (seen[i + 1] - seen[i]) < 0).ToList();
        return (turns[2] - turns[1], seen.Max(), seen.Min());
    }

    [Fact]
    public void PlugLightPulsesFasterNearTheBulbAndDimsAsCordIsUsed()
    {
        Open("Room_01");
        var far = Pulse();
        // 100 frames are 2 s per half cycle while far from the bulb.
        Assert.Equal(100, far.half);
        Assert.Equal(4.15f, far.max, 3);
        Assert.Equal(2.5f, far.min, 3);

        // 360 by 240 pixels is 6 by 4 units, the same direction as the bulb at (30, 20) from the
        // plug's start.
        Drag(360, 240);
        Engine.Run(8.5f);
        Input.ReleaseMouse();
        var near = Pulse();
        Assert.InRange(near.half, 30, 50);
        Assert.True(near.max < far.max);
    }

    [Fact]
    public void CameraKeepsItsOffsetToThePlug()
    {
        Open("Room_01");
        Drag(240, 120);
        Engine.Run(2);
        Assert.NotEqual(0, PlugPosition.x);
        Assert.Equal(PlugPosition + new Vector3(0, 0, -10), Find("Main Camera").transform.position);
    }

    [Fact]
    public void ReachingTheBulbLightsItZoomsOutAndShowsTheCreditsFiveSecondsLater()
    {
        Open("Room_01");
        GameObject plug = Find("Plug"), bulb = Find("Bulb");
        Canvas[] credits = { Find("canvasImageCredits").GetComponent<Canvas>(), Find("canvasTextCredits").GetComponent<Canvas>() };
        Drag(360, 240);
        // 9.98 s is 499 frames from the drag.
        Engine.Run(9.98f);

        Assert.False(plug.transform.Find("plug").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, plug.GetComponent<Rigidbody2D>().constraints);
        Assert.False(bulb.transform.Find("bulb").GetComponent<SpriteRenderer>().enabled);
        Assert.True(bulb.transform.Find("bulbEmbeded").GetComponent<SpriteRenderer>().enabled);
        Assert.True(bulb.transform.Find("light").GetComponent<Light>().enabled);
        Assert.True(Find("Ending").GetComponent<AudioSource>().isPlaying);
        Assert.False(Find("Level").GetComponent<AudioSource>().enabled);

        Engine.Run(4.6f);
        Assert.Equal(new Vector3(23, 14, -10), Find("Main Camera").transform.position);
        Assert.Equal(17, Camera.main.orthographicSize);
        // The credits must still be hidden 4.6 s after the checks above and shown 0.4 s later.
        Assert.DoesNotContain(credits, canvas => canvas.enabled);
        Engine.Run(0.4f);
        Assert.All(credits, canvas => Assert.True(canvas.enabled));
    }

    [Fact]
    public void UsingUpTheCordShowsTheFailureAndRestartsTheLevelFiveSecondsLater()
    {
        Open("Room_01");
        Text failure = Find("Failure").GetComponent<Text>();
        // The drag points away from the bulb, so only the cord runs out.
        Drag(-360, -240);
        Engine.Run(27.98f);
        Assert.True(failure.enabled);

        Engine.Run(4.6f);
        // The old Failure object is still in the scene 4.6 s after the failure shows.
        Assert.Contains(failure.gameObject, Engine.Objects);
        Engine.Run(0.4f);
        Assert.Equal("Room_01", SceneManager.GetActiveScene().name);
        // Open cleared Objects, so the old object is gone and Find now returns the new build's
        // objects.
        Assert.DoesNotContain(failure.gameObject, Engine.Objects);
        Assert.False(Find("Failure").GetComponent<Text>().enabled);
        Assert.Equal("20.0 m", Find("Length").GetComponent<Text>().text);
    }

    [Fact]
    public void SandboxPlugFollowsAHeldCursorAndItsLightBeats()
    {
        Open("Sandbox");
        Light light = Find("light").GetComponent<Light>();
        Drag(180, 0);
        Engine.Run(1.98f);
        Assert.Equal(42, light.intensity, 3);
        Assert.Equal(160, light.spotAngle);
        // A drag of 180 pixels is 3 units; after 1.98 s the plug is between 1.5 and 2.3.
        Assert.InRange(PlugPosition.x, 1.5f, 2.3f);

        Input.ReleaseMouse();
        Engine.Run(0.02f);
        Vector3 released = PlugPosition;
        Engine.Run(1.98f);
        Assert.Equal(20, light.intensity, 3);
        Assert.Equal(80, light.spotAngle);
        Assert.Equal(released, PlugPosition);

        // Just beyond the dead zone the plug keeps its floor speed on both axes.
        Find("Plug").GetComponent<PlugController>()._minSpeed = 2;
        // The cursor is one unit left and one unit up from the plug.
        Drag(-60, 60);
        Engine.Run(0.02f);
        Assert.Equal(new Vector2(-2, 2), Find("Plug").GetComponent<Rigidbody2D>().velocity);
    }
}
