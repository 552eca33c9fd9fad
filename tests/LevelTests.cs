/*
 * Plays each level end to end: Program.Build sets up a named level in the static World, then
 * Program.Run reads a newline-separated script of commands (key down/up, wait, enter/exit
 * contacts, click). Afterwards the test checks objects, components and World.ended. World persists
 * between Run calls within a test, so a test can interleave short runs with assertions, and wait
 * times add up. Parallel test runs are turned off because every test shares this one static World
 * and Console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds its level afresh through the host and plays it with its commands.</summary>
public class LevelTests
{
    /// <summary>
    /// Each slot has its own key group, and a live prompt is the clone named after one of them;
    /// Prompt uses Single, so exactly one such clone must exist per slot or it throws.
    /// </summary>
    static readonly string[][] promptKeys =
    {
        new[] { "Alpha1", "Alpha2", "Alpha3", "A" },
        new[] { "Alpha9", "RightBracket", "K", "O" },
        new[] { "Space", "N", "B", "F" },
    };

    /// <summary>
    /// Build must report success before any command runs; otherwise the test fails here.
    /// </summary>
    static void Play(string level, string commands)
    {
        Assert.True(Program.Build(level));
        Run(commands);
    }

    static void Run(string commands) => Program.Run(new StringReader(commands));

    /// <summary>
    /// May return null for a missing name, which the spike test relies on to check that no body
    /// exists yet.
    /// </summary>
    static GameObject Find(string name) => World.Find(name);

    /// <summary>
    /// Dereferences the World.Find result without a check, so the named object must already exist.
    /// </summary>
    static T Get<T>(string name) => World.Find(name).GetComponent<T>();

    /// <summary>
    /// Velocity and facing are compared as one exact tuple, so the level has to produce exactly 5
    /// or 8 and not a nearby float.
    /// </summary>
    static void AssertChicken(float vx, float vy, bool flipX)
    {
        var v = Get<Rigidbody2D>("chicken").velocity;
        Assert.Equal((vx, vy, flipX), (v.x, v.y, Get<SpriteRenderer>("chicken").flipX));
    }

    /// <summary>The live prompt of a slot: 0 left, 1 right, 2 jump.</summary>
    static GameObject Prompt(int slot) => World.objects.Single(o => promptKeys[slot].Any(k => o.name == k + "(Clone)"));

    /// <summary>
    /// Strips "(Clone)" to recover the key name, then presses and releases that key with a
    /// 0.02-second wait after each step.
    /// </summary>
    static void Answer(int slot)
    {
        string key = Prompt(slot).name.Replace("(Clone)", "");
        Run($"down {key}\nwait 0.02\nup {key}\nwait 0.02");
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesOrQuit()
    {
        // Each pair is a button and the end it must record; Play rebuilds the menu on every pass.
        foreach (var (button, ended) in new[] { ("start", "LoadScene 2"), ("select", "LoadScene 11"), ("selector", "LoadScene 3"), ("quit", "Quit") })
        {
            Play("menu", "click " + button);
            Assert.Equal(ended, World.ended);
        }
    }

    [Fact]
    public void MenuClickWithoutTheMouseButtonHeldLoadsNothing()
    {
        Program.Build("menu");
        // Sends OnMouseDown straight to every object without the click command, and nothing may
        // end within 0.1 s.
        World.objects.ForEach(o => o.SendMessage("OnMouseDown"));
        World.Run(0.1f);
        Assert.Null(World.ended);
    }

    [Fact]
    public void FirstLevelFadesInAndShowsTwoHints()
    {
        // The waits add up: overlay alpha is about half at 0.6 s and near zero at 1.3 s, when
        // text2 shows; both hints are off at 3.1 s, text3 shows at 3.3 s and is gone at 5.1 s.
        Play("first", "wait 0.6");
        Assert.InRange(Get<Image>("overlay").color.a, 0.45f, 0.55f);
        Assert.False(Find("text2").activeSelf);
        Run("wait 0.7");
        Assert.True(Get<Image>("overlay").color.a < 0.02f);
        Assert.True(Find("text2").activeSelf);
        Run("wait 1.8");
        Assert.False(Find("text2").activeSelf || Find("text3").activeSelf);
        Run("wait 0.2");
        Assert.True(Find("text3").activeSelf);
        Run("wait 1.8");
        Assert.False(Find("text3").activeSelf);
    }

    [Fact]
    public void ElevatorGoesDownOnTheButtonAndComesUpWithTheCameraOnlyOnceDown()
    {
        // The first entry comes before the button and the entry at 1.5 s comes mid-descent, so
        // neither may turn the elevator around.
        Play("first", "enter elevator chicken\nenter button chicken\nwait 1.5\nenter elevator chicken");
        Assert.Equal(-0.5f, Find("button").transform.position.y);
        Assert.Equal(-3f, Find("elevator").transform.position.y, 0.1f);
        Run("wait 1.6");
        Assert.Equal(-6f, Find("elevator").transform.position.y, 0.1f);
        Assert.Equal(new Vector3(0, 2, -10), Find("camera").transform.position);
        // Only an entry once the elevator rests at −6 brings it back to 0 within 3.1 s and moves
        // the camera to point1.
        Run("enter elevator chicken\nwait 3.1");
        Assert.Equal(0f, Find("elevator").transform.position.y, 0.1f);
        Assert.Equal(Find("point1").transform.position, Find("camera").transform.position);
    }

    [Fact]
    public void HatchOpensOnceFliesTheChickenOutAndEndsTheLevel()
    {
        // The second entry at 7.2 s comes after the hatch has opened, so it must not replay it;
        // the checks run at 8.3 s.
        Play("first", "wait 5.1\nenter hatch chicken\nwait 2.1\nenter hatch chicken\nwait 1.2");
        Assert.Equal(-6.5f, Find("hatch").transform.position.y);
        Assert.True(Get<Animation>("door1").isPlaying && Get<Animation>("door2").isPlaying);
        Assert.Equal(Find("flypoint").transform.position, Find("chicken").transform.position);
        Assert.Equal(Find("point1").transform.position, Find("camera").transform.position);
        Assert.True(Get<Image>("overlay").color.a > 0.95f);
        Assert.True(Find("text4").activeSelf);
        Run("wait 2");
        Assert.False(Find("text4").activeSelf);
        Assert.True(Find("text5").activeSelf);
        // The level must not end by 13.7 s of play but must load scene 1 by 13.9 s.
        Run("wait 3.4");
        Assert.Null(World.ended);
        Run("wait 0.2");
        Assert.Equal("LoadScene 1", World.ended);
    }

    [Fact]
    public void ArrowsMoveAndFaceTheChickenAndSpaceJumpsFromTheFloor()
    {
        Play("arrows", "enter chicken floor\ndown right\nwait 0.1");
        AssertChicken(5, 0, false);
        Assert.Equal("Walk", Get<Animator>("chicken").state);
        // Left is pressed while right is still held, and both reads give −5, so the later key wins
        // and releasing right keeps it.
        Run("down left\nwait 0.1\nup right\nwait 0.1");
        AssertChicken(-5, 0, true);
        Run("up left\nwait 0.1");
        AssertChicken(0, 0, true);
        Assert.Equal("Idle", Get<Animator>("chicken").state);
        Run("down Space\nwait 0.1");
        AssertChicken(0, 8, true);
    }

    [Fact]
    public void ArrowsGiveNoJumpInMidAir()
    {
        // Exiting the floor leaves the chicken airborne, so Space adds no vertical speed and only
        // the Jump state shows.
        Play("arrows", "enter chicken floor\nexit chicken floor\ndown Space\nwait 0.1");
        AssertChicken(0, 0, false);
        Assert.Equal("Jump", Get<Animator>("chicken").state);
    }

    [Fact]
    public void ReverseSwapsTheArrows()
    {
        // The same keys as the arrows test, with the signs and facing reversed.
        Play("reverse", "enter chicken floor\ndown right\nwait 0.1");
        AssertChicken(-5, 0, true);
        Run("up right\ndown left\nwait 0.1");
        AssertChicken(5, 0, false);
    }

    [Fact]
    public void QtePromptsFollowTheChickenAndTheirKeysSteerIt()
    {
        Play("qte", "wait 0.05");
        Assert.Equal(("flap", true), (Get<AudioSource>("chicken").clip.name, Get<AudioSource>("chicken").time > 0));
        Run("enter chicken floor\nwait 0.05");
        Assert.Equal(Find("spawn").transform.position, Find("chicken").transform.position);
        Assert.Equal("Idle", Get<Animator>("chicken").state);
        Assert.Equal(("stand", true), (Get<AudioSource>("chicken").clip.name, Get<AudioSource>("chicken").time > 0));
        var left = Prompt(0);
        Answer(0);
        Assert.NotSame(left, Prompt(0));
        AssertChicken(-5, 0, true);
        Answer(1);
        AssertChicken(5, 0, false);
        Answer(2);
        AssertChicken(5, 8, false);
        // Moving the chicken to (3, 1) puts the left prompt at (1.5, 2.5), so prompts keep a fixed
        // offset of (−1.5, +1.5) from it.
        Find("chicken").transform.position = new Vector3(3, 1, 0);
        Run("wait 0.02");
        Assert.Equal(new Vector3(1.5f, 2.5f, 0), Prompt(0).transform.position);
    }

    [Fact]
    public void QteSpikeKillsTheChickenLeavesABodyAndRespawnsIt()
    {
        Play("qte", "wait 0.05");
        Answer(0);
        Find("chicken").transform.position = new Vector3(3, 1, 0);
        // 0.2 s after the spike the chicken is frozen and shows RIP, but no body exists yet; by
        // 0.4 s the body is at the death spot and the chicken is back at spawn.
        Run("enter chicken spike\nwait 0.2");
        Assert.False(Get<Rigidbody2D>("chicken").simulated);
        Assert.Equal("RIP", Get<Animator>("chicken").state);
        Assert.Null(Find("body(Clone)"));
        Run("wait 0.2");
        Assert.Equal(new Vector3(3, 1, 0), Find("body(Clone)").transform.position);
        Assert.Equal(Find("spawn").transform.position, Find("chicken").transform.position);
        Assert.True(Get<Rigidbody2D>("chicken").simulated);
        AssertChicken(0, 0, true);
    }

    [Fact]
    public void MicRecordingsWalkTheChickenToTheEndWhichPlaysTheSavedFourthRecording()
    {
        string input = Path.Combine(Path.GetTempPath(), "chicken-test-voice.wav");
        // 5 × 176400 mono samples at 44100 Hz give 20 s of input.
        var voice = new AudioClip("voice", 5 * 176400, 1, 44100);
        for (int i = 0; i < voice.data.Length; i++)
        {
            // i * 7 wraps in the short cast, so the pattern repeats every 65536 samples; that does
            // not divide 176400, so each stretch holds different bytes and the final comparison
            // pins which one was saved.
            voice.data[i] = (short)(i * 7) / 32768f;
        }
        new SavWav().Save(input, voice);
        // The level reads its microphone input from the file named by this variable.
        Environment.SetEnvironmentVariable("MICROPHONE_WAV", input);
        string saved = Path.Combine(Application.persistentDataPath, "oopsi.wav");
        Directory.CreateDirectory(Application.persistentDataPath);
        // Deleting any earlier save ensures the final comparison reads a file written by this run.
        File.Delete(saved);

        Program.Build("mic");
        // Each of the 14 cycles records for 0.6 s and then waits 2.7 s, 3.3 s of play in all;
        // cycle 2 must walk with sound, and cycle 5 must jump.
        for (int n = 1; n <= 14; n++)
        {
            Run("down Space\nwait 0.1\nup Space\nwait 0.5");
            var sfx = Get<AudioSource>("sfx");
            if (n == 1)
            {
                Assert.True(Get<AudioSource>("chicken").isPlaying);
                Assert.Equal("mic 1", Get<AudioSource>("chicken").clip.name);
            }
            if (n <= 3)
            {
                Assert.Equal(n == 2 ? "Walk" : "Idle", Get<Animator>("chicken").state);
                Assert.Equal(n == 2, sfx.isPlaying);
            }
            Run("wait 1");
            if (n == 5)
            {
                Assert.Equal("Jump", Get<Animator>("chicken").state);
                Assert.Equal("jump", sfx.clip.name);
            }
            Run("wait 1.7");
        }

        Assert.Equal(Find("waypoint18").transform.position, Find("chicken").transform.position);
        Assert.True(Get<SpriteRenderer>("chicken").flipX);
        Assert.Equal("KFC", Get<SpriteRenderer>("chicken").sprite.name);
        Assert.False(Get<Animator>("chicken").enabled);
        Assert.Equal("RIP", Get<Animator>("chicken").state);
        Assert.Equal("rip", Get<AudioSource>("sfx").clip.name);
        Assert.True(Find("hint13").activeSelf && !Find("hint12").activeSelf && Find("gameover").activeSelf);
        var chickenAudio = Get<AudioSource>("chicken");
        Assert.Equal(("oopsi.wav", 1f, false), (chickenAudio.clip.name, chickenAudio.volume, chickenAudio.isPlaying));
        // The saved clip must start playing within 2.8 s, and scene 5 must load within 5.8 s.
        Run("wait 2.8");
        Assert.True(chickenAudio.isPlaying);
        Assert.Null(World.ended);
        Run("wait 3");
        Assert.Equal("LoadScene 5", World.ended);

        // After the 44-byte WAV header, each 176400-sample stretch takes two bytes per sample; the
        // saved body must equal the fourth stretch of the input.
        int stretch = 176400 * 2;
        Assert.Equal(File.ReadAllBytes(input)[(44 + 3 * stretch)..(44 + 4 * stretch)], File.ReadAllBytes(saved)[44..]);
    }

    [Fact]
    public void MicDropsARecordingReleasedWhileMovingAndXEndsAtOnce()
    {
        // The second press comes while the chicken is still walking from the first, so it is
        // dropped and the chicken stops at waypoint1.
        Play("mic", "down Space\nwait 0.1\nup Space\nwait 0.5\ndown Space\nwait 0.1\nup Space\nwait 2");
        Assert.Equal(Find("waypoint1").transform.position, Find("chicken").transform.position);
        Run("down X\nwait 0.1");
        Assert.Equal("KFC", Get<SpriteRenderer>("chicken").sprite.name);
        Assert.True(Find("gameover").activeSelf);
        // After X the level must not end within 7.3 s but must load scene 5 by 7.7 s.
        Run("wait 7.2");
        Assert.Null(World.ended);
        Run("wait 0.4");
        Assert.Equal("LoadScene 5", World.ended);
    }

    [Fact]
    public void RecorderRecordsFourSecondsAndPlaysThem()
    {
        var stdout = Console.Out;
        var output = new StringWriter();
        // Console output is captured to read the recorded length and is restored in finally even
        // if Play throws.
        Console.SetOut(output);
        try
        {
            Play("recorder", "down Z\nwait 0.1\nup Z\nwait 4\ndown X\nwait 0.1\nup X");
            Run("down Z\nwait 0.1\nup Z\nwait 1\ndown X\nwait 0.1\nup X\nwait 3\ndown X\nwait 0.1");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        // 176400 is 4 × 44100, the same count the mic test uses per stretch.
        Assert.Contains("176400", output.ToString());
        Assert.True(Get<AudioSource>("recorder").isPlaying);
        Assert.Equal("mic 2", Get<AudioSource>("recorder").clip.name);
    }
}
