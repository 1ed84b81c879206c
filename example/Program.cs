// Does the host's part of Unity: builds the scenes in code and plays them from mouse commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

// Register has to come first: Engine.Open throws ArgumentException for a name that has no builder.
Scenes.Register();
// The first command-line argument names the scene to open, and Intro is used when there is none.
Engine.Open(args.FirstOrDefault() ?? "Intro");
string line;
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so a blank line gives an empty array, and the switch sees a null
    // verb with no numbers.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Each word after the verb is read with invariant culture, so "0.5" parses on any machine,
    // while a word that is not a number becomes NaN; "press 10 x" gives [10, NaN].
    float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
    // One NaN makes the whole command invalid, so it falls to the default case instead of moving
    // the mouse to NaN.
    bool valid = !numbers.Any(float.IsNaN);
    // The count is part of the match, so "release 5" or "move 3" goes to the default case too.
    switch (words.FirstOrDefault(), numbers.Length)
    {
        case ("press", 2) when valid:
            // The cursor moves before the press so that the press lands on the given point. Both
            // only set input state, which the scripts read during the next frames that "wait"
            // runs.
            Input.MoveMouse(numbers[0], numbers[1]);
            Input.PressMouse();
            break;
        case ("move", 2) when valid:
            Input.MoveMouse(numbers[0], numbers[1]);
            break;
        case ("release", 0):
            Input.ReleaseMouse();
            break;
        case ("wait", 1) when valid:
            // Run rounds to whole 0.02 s frames: "wait 1" plays 50 frames, and "wait 0.005" plays
            // none but still prints the state.
            Engine.Run(numbers[0]);
            Scenes.Print();
            break;
        case (null, 0):
            break;
        default:
            Console.WriteLine($"unknown command, skipped: {line} (press X Y, move X Y, release, wait S)");
            break;
    }
}

public static class Scenes
{
    /// <summary>
    /// Builders for the three scenes, plus the text dump that Program prints after each wait.
    /// </summary>
    public static void Register()
    {
        Engine.Register("Intro", Intro);
        Engine.Register("Room_01", Room01);
        Engine.Register("Sandbox", Sandbox);
    }

    static void Intro()
    {
        GameObject video = Make("Video");
        video.AddComponent<VideoPlayer>().length = 3.5;
        video.AddComponent<StartGame>();
    }

    static void Room01()
    {
        GameObject level = Make("Level");
        // The level's Orquestator is created here but only gets its references after the rest of
        // the scene is built.
        Orquestator orquestator = level.AddComponent<Orquestator>();
        level.AddComponent<AudioSource>().Play();
        Make("Ending", level).AddComponent<AudioSource>();
        GameObject credits = Make("Credits", level);
        // Both credit canvases are children of Credits and start disabled.
        Make("canvasImageCredits", credits).AddComponent<Canvas>().enabled = false;
        Make("canvasTextCredits", credits).AddComponent<Canvas>().enabled = false;

        GameObject plug = Make("Plug");
        plug.tag = "Plug";
        plug.AddComponent<Rigidbody2D>();
        plug.AddComponent<CircleCollider2D>();
        Make("plug", plug).AddComponent<SpriteRenderer>();
        Make("light", plug).AddComponent<Light>();

        // The bulb stands at (30, 20). Its trigger and the plug's collider both keep the default
        // radius of 0.5, so the engine reports an overlap once their centres are less than 1 unit
        // apart.
        GameObject bulb = Make("Bulb", null, 30, 20);
        bulb.AddComponent<LightBulbController>()._orquestator = level;
        bulb.AddComponent<CircleCollider2D>().isTrigger = true;
        Make("bulb", bulb).AddComponent<SpriteRenderer>();
        Make("bulbEmbeded", bulb).AddComponent<SpriteRenderer>().enabled = false;
        Make("light", bulb).AddComponent<Light>().enabled = false;

        GameObject camera = MainCamera();
        CamaraFollow follow = camera.AddComponent<CamaraFollow>();
        follow._orquestator = level;
        follow._plug = plug;

        GameObject failure = Make("Failure");
        Text failureText = failure.AddComponent<Text>();
        failureText.text = "The cord ran out";
        failureText.enabled = false;

        orquestator._plug = plug;
        orquestator._bulb = bulb;
        orquestator._failure = failure;
        orquestator._camera = camera;
        orquestator._length = Make("Length").AddComponent<Text>();
    }

    static void Sandbox()
    {
        MainCamera();
        GameObject plug = Make("Plug");
        plug.AddComponent<Rigidbody2D>();
        plug.AddComponent<PlugController>();
        GameObject light = Make("light", plug);
        light.AddComponent<Light>();
        light.AddComponent<LightHeartbeat>();
    }

    static GameObject MainCamera()
    {
        // The camera stands 10 units behind the plane at z = -10. The MainCamera tag is what
        // Camera.main looks for.
        GameObject camera = Make("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    // A child stands where its parent does.
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject created = new GameObject(name);
        // When a parent is given, x, y and z are ignored. The position is set before the parent,
        // and the parent setter keeps world position, so the child stays on its parent.
        created.transform.position = parent == null ? new Vector3(x, y, z) : parent.transform.position;
        created.transform.parent = parent?.transform;
        return created;
    }

    public static void Print()
    {
        // Seconds is the frame count times 0.02, so after "wait 1" from the start it prints 1.00.
        Console.WriteLine($"time {Engine.Seconds:0.00} s, scene {SceneManager.GetActiveScene().name}");
        // Objects are listed in creation order, which is the order the scene builder made them in.
        foreach (GameObject o in Engine.Objects)
        {
            Vector3 p = o.transform.position;
            // Components print in the order they were added. The Transform comes first and prints
            // nothing, as do scripts.
            Console.WriteLine($"  {Path(o.transform)} ({p.x:0.00}, {p.y:0.00}, {p.z:0.00})" + string.Concat(o.GetComponents<Component>().Select(Show)));
        }
    }

    /// <summary>
    /// Walks up the parents recursively, giving for example "Level/Credits/canvasImageCredits".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

    static string On(bool enabled) => enabled ? "on" : "off";

    /// <summary>
    /// Only these component types print anything. "frozen" appears only when constraints are
    /// exactly FreezeAll.
    /// </summary>
    static string Show(Component c) => c switch
    {
        Light l => $"; light {l.intensity:0.00}, angle {l.spotAngle:0}, {On(l.enabled)}",
        Text t => $"; text \"{t.text}\" {On(t.enabled)}",
        Canvas v => $"; canvas {On(v.enabled)}",
        SpriteRenderer s => $"; sprite {On(s.enabled)}",
        AudioSource a => $"; sound pitch {a.pitch:0.0000}, {(a.isPlaying ? "playing" : "stopped")}, {On(a.enabled)}",
        Camera m => $"; camera size {m.orthographicSize:0.00}",
        Rigidbody2D r => $"; velocity ({r.velocity.x:0.00}, {r.velocity.y:0.00}){(r.constraints == RigidbodyConstraints2D.FreezeAll ? ", frozen" : "")}",
        _ => ""
    };
}
