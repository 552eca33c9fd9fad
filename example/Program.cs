// The host's part, as Unity plays it: builds a level's objects as its scene would (missing art and sounds
// are blank placeholders), then reads commands from standard input and runs the frames (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each level builder only creates objects and wires their fields. Build runs it between
/// World.Reset and World.StartScripts, so every script's Start sees its references already set.
/// </summary>
public static class Program
{
    /// <summary>
    /// The keys are the accepted command-line names and are also the list the usage message prints.
    /// </summary>
    static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>
    {
        ["menu"] = Menu,
        ["first"] = First,
        ["arrows"] = Arrows,
        ["reverse"] = Reverse,
        ["qte"] = Qte,
        ["mic"] = Mic,
        ["recorder"] = Recorder,
    };

    public static int Main(string[] args)
    {
        // The wrong number of arguments and an unknown level both end with the usage text and exit
        // code 1, before any input is read.
        if (args.Length != 1 || !Build(args[0]))
        {
            Console.Error.WriteLine("usage: LEVEL, one of: " + string.Join(", ", levels.Keys));
            return 1;
        }
        Run(Console.In);
        return 0;
    }

    /// <summary>Builds the level afresh; false for an unknown level.</summary>
    public static bool Build(string level)
    {
        // The reset comes before the lookup, so an unknown name also leaves World empty.
        World.Reset();
        if (!levels.ContainsKey(level))
        {
            return false;
        }
        levels[level]();
        // This runs Start on the active, enabled scripts before any frame. Scripts on inactive
        // objects start in the first frame after they become active.
        World.StartScripts();
        return true;
    }

    /// <summary>Carries out the commands, one a line, until their end or a scene load or quit.</summary>
    public static void Run(TextReader input)
    {
        string line;
        // World.ended is checked before reading, so once a scene load or quit happens, the
        // remaining lines stay unread.
        while (World.ended == null && (line = input.ReadLine()) != null)
        {
            // Runs of spaces collapse, and a blank line gives no words and is skipped. Words
            // beyond those a command uses are ignored.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (w.Length > 0 && !Command(w))
                {
                    Console.Error.WriteLine("unknown command: " + line);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine("unknown name or value: " + line);
            }
        }
    }

    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "down":
                // Press marks the key as both held and down. The down mark is cleared at the end
                // of the next frame, so GetKeyDown is true for just that one frame.
                World.Press(Input.Key(w[1]));
                return true;
            case "up":
                World.Release(Input.Key(w[1]));
                return true;
            case "wait":
                // The frame count is seconds × 60, rounded. For example, "wait 0.5" runs 30
                // frames, "wait 0.01" runs 1, and "wait 0.008" runs none but still prints.
                World.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                Show();
                return true;
            case "click":
                var clicked = Find(w[1]);
                World.Press(KeyCode.Mouse0);
                // OnMouseDown arrives at once, outside any frame. The one frame that follows then
                // sees Mouse0 as down.
                clicked.SendMessage("OnMouseDown");
                World.Run(Time.deltaTime);
                // The release is seen as GetKeyUp in the next frame a later command runs. Nothing
                // is printed after a click.
                World.Release(KeyCode.Mouse0);
                return true;
            case "enter":
            case "exit":
                Touch(Find(w[1]), Find(w[2]), w[0] == "enter" ? "Enter" : "Exit");
                return true;
        }
        return false;
    }

    /// <summary>
    /// The first object with that name is used. Because prefabs are not in World.objects, they
    /// cannot be found here.
    /// </summary>
    static GameObject Find(string name) => World.Find(name) ?? throw new ArgumentException(name);

    /// <summary>Each object's scripts get the trigger message with the other's collider.</summary>
    static void Touch(GameObject a, GameObject b, string phase)
    {
        // Each pair is handled in both directions, so each object hears about the other.
        foreach (var (self, other) in new[] { (a, b), (b, a) })
        {
            // An object with both kinds of collider sends both messages. If the other object has
            // neither, this object gets nothing.
            var collider = other.GetComponent<Collider>();
            if (collider != null)
            {
                self.SendMessage("OnTrigger" + phase, collider);
            }
            var collider2D = other.GetComponent<Collider2D>();
            if (collider2D != null)
            {
                self.SendMessage("OnTrigger" + phase + "2D", collider2D);
            }
        }
    }

    static void Show()
    {
        // World.End has already printed the scene load or quit, so nothing else is printed.
        if (World.ended != null)
        {
            return;
        }
        // The time is frame ÷ 60, so after 30 frames this prints "time 0.50".
        Console.WriteLine(FormattableString.Invariant($"time {World.time:F2}"));
        foreach (var go in World.objects)
        {
            // The null for an active object, together with the nulls from components that have no
            // description, is removed before joining.
            var parts = new List<string> { go.name, go.activeSelf ? null : "inactive", go.transform.position.ToString() };
            parts.AddRange(go.components.Select(Describe));
            Console.WriteLine(string.Join(" ", parts.Where(p => p != null)));
        }
    }

    /// <summary>
    /// The first matching arm wins. Graphic covers both Image and Text, and scripts and colliders
    /// print nothing.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Animator a => "animator " + a.state + (a.enabled ? "" : " (disabled)"),
        Animation a => a.isPlaying ? "animation playing" : "animation stopped",
        SpriteRenderer r => "sprite " + r.sprite?.name + (r.flipX ? " flipX" : ""),
        Rigidbody2D b => "velocity " + b.velocity + (b.simulated ? "" : " not simulated"),
        Graphic g => FormattableString.Invariant($"alpha {g.color.a:F2}"),
        AudioSource s => FormattableString.Invariant($"audio {s.clip?.name} {(s.isPlaying ? "playing" : "stopped")} volume {s.volume:F2}"),
        _ => null,
    };

    /// <summary>
    /// The GameObject constructor adds the object to World.objects, so creation order is the order
    /// Show prints. An inactive object's scripts are not started.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>Prefabs are assets, not objects of the level.</summary>
    static GameObject[] Prefabs(params string[] names) => names.Select(n =>
    {
        var prefab = new GameObject(n);
        // Removing the prefab keeps it out of Show, Find and StartScripts. Instantiate registers
        // its copies as new objects.
        World.objects.Remove(prefab);
        return prefab;
    }).ToArray();

    /// <summary>
    /// This makes an object with one Graphic. Its alpha is what Show prints.
    /// </summary>
    static T Graphic<T>(string name, Color color, bool active = true) where T : Graphic, new()
    {
        var g = Make(name, active: active).AddComponent<T>();
        g.color = color;
        return g;
    }

    static void Menu()
    {
        Make("start").AddComponent<start>();
        Make("select").AddComponent<select>();
        Make("quit").AddComponent<quit>();
        Make("selector").AddComponent<selector>().levelIndex = 3;
    }

    static void First()
    {
        var canvas = Make("canvas").AddComponent<FirstLevelCanvas>();
        canvas.t1 = Graphic<Image>("overlay", new Color(0, 0, 0, 1));
        canvas.t2 = Make("text2", active: false);
        canvas.t3 = Make("text3", active: false);
        canvas.t4 = Make("text4", active: false);
        canvas.t5 = Make("text5", active: false);

        var camera = Make("camera", 0, 2, -10).AddComponent<UgandaCamera>();
        // UgandaCamera moves to points in order, so the first MoveNext goes to point1 and the
        // second to point2.
        camera.points = new[] { Make("point1", 4, -4, -10).transform, Make("point2", 8, 10, -10).transform };

        var chicken = Make("chicken", -3, 1, 0);
        // The plain Colliders let "enter" and "exit" deliver the 3D trigger messages between these
        // objects.
        chicken.AddComponent<Collider>();
        var ck = chicken.AddComponent<ChickenController>();
        ck.flyPoint = Make("flypoint", 8, 12, 0).transform;

        var elevator = Make("elevator", 4, 0, 0).AddComponent<Elevator>();
        elevator.gameObject.AddComponent<Collider>();
        elevator.botPos = new Vector3(4, -6, 0);
        elevator.ug = camera;

        var button = Make("button", 0, 0, 0).AddComponent<Button3D>();
        button.gameObject.AddComponent<Collider>();
        button.e = elevator;

        var hatch = Make("hatch", 8, -6, 0).AddComponent<HatchButton>();
        hatch.gameObject.AddComponent<Collider>();
        hatch.anim1 = Make("door1", 7, -5, 0).AddComponent<Animation>();
        hatch.anim2 = Make("door2", 9, -5, 0).AddComponent<Animation>();
        hatch.ug = camera;
        hatch.ck = ck;
        hatch.flc = canvas;
    }

    static GameObject Chicken2D()
    {
        var chicken = Make("chicken", 0, 1, 0);
        chicken.AddComponent<Rigidbody2D>();
        chicken.AddComponent<Animator>();
        chicken.AddComponent<SpriteRenderer>().sprite = new Sprite("chicken");
        chicken.AddComponent<Collider2D>();
        // The floor's Collider2D means "enter chicken floor" sends OnTriggerEnter2D to both
        // objects. Rigidbody2D velocity is only printed, never applied.
        Make("floor").AddComponent<Collider2D>();
        return chicken;
    }

    static void Arrows()
    {
        var s = Chicken2D().AddComponent<simple>();
        s.speed = 5;
        s.jumpForce = 8;
    }

    static void Reverse()
    {
        var r = Chicken2D().AddComponent<reverse>();
        r.speed = 5;
        r.jumpForce = 8;
    }

    static void Qte()
    {
        var chicken = Chicken2D();
        chicken.AddComponent<AudioSource>();
        var q = chicken.AddComponent<QTE2>();
        q.speed = 5;
        q.jumpForce = 8;
        // Each of these names is also a KeyCode member.
        q.QTEArrayL = Prefabs("Alpha1", "Alpha2", "Alpha3", "A");
        q.QTEArrayR = Prefabs("Alpha9", "RightBracket", "K", "O");
        q.QTEArrayU = Prefabs("Space", "N", "B", "F");
        q.QTEPosL = Make("promptleft", -1.5f, 2.5f, 0);
        q.QTEPosR = Make("promptright", 1.5f, 2.5f, 0);
        q.QTEPosU = Make("promptjump", 0, 3.5f, 0);
        q.chikenBody = Prefabs("body")[0];
        q.startingPosition = Make("spawn", -8, 1, 0).transform;
        // The tag is set on the GameObject, which is where Component.tag reads it from.
        Make("spike", 4, 0, 0).AddComponent<Collider2D>().gameObject.tag = "spike";
        // These clips have zero samples and exist only so Show can print their names.
        q.flap = new AudioClip("flap", 0, 1, 44100);
        q.stand = new AudioClip("stand", 0, 1, 44100);
    }

    static void Mic()
    {
        var chicken = Make("chicken");
        chicken.AddComponent<AudioSource>();
        chicken.AddComponent<Animator>();
        chicken.AddComponent<SpriteRenderer>().sprite = new Sprite("chicken");
        var mic = chicken.AddComponent<MicController>();
        mic.keyCode = KeyCode.Space;
        mic.KFC = new Sprite("KFC");
        // This makes 19 waypoints at x = 0, 2, …, 36, each keeping the default timeToArrive of 1
        // second.
        mic.waypoints = Enumerable.Range(0, 19).Select(i => Make("waypoint" + i, 2 * i).AddComponent<WayPoint>().transform).ToArray();

        var texts = Make("texts").AddComponent<CanvasTexts>();
        // Of the 14 hints, only hint0 starts active.
        texts.texts = Enumerable.Range(0, 14).Select(i => Make("hint" + i, active: i == 0)).ToArray();
        // The game-over image starts inactive and transparent. The texts start with alpha 0, so
        // Show prints "alpha 0.00" until something changes it.
        texts.gameOver = Graphic<Image>("gameover", new Color(0, 0, 0, 0), false).gameObject;
        texts.t1 = Graphic<Text>("gameovertext1", new Color(1, 1, 1, 0));
        texts.t2 = Graphic<Text>("gameovertext2", new Color(1, 1, 1, 0));
        texts.t3 = Graphic<Text>("gameovertext3", new Color(1, 1, 1, 0));
        texts.t4 = Graphic<Image>("gameoverimage", new Color(1, 1, 1, 0));
        mic.texts = texts;

        mic.SFX = Make("sfx").AddComponent<AudioSource>();
        mic.clips = new[] { new AudioClip("walk", 0, 1, 44100), new AudioClip("jump", 0, 1, 44100), new AudioClip("rip", 0, 1, 44100) };
    }

    static void Recorder()
    {
        var recorder = Make("recorder");
        recorder.AddComponent<AudioSource>();
        // Recordings come from the file named by MICROPHONE_WAV, or are silence when it is unset.
        recorder.AddComponent<MicRecorder>();
    }
}
