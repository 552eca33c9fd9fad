// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which is not on
// these machines and is not rebuilt: only the members that src/ calls, plus World, the frame loop that the
// host in example/ drives. No rendering, physics or sound device; the microphone reads a WAV file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
    }

    public enum KeyCode { None, Space, A, B, F, K, N, O, X, Z, Alpha1, Alpha2, Alpha3, Alpha9, RightBracket, RightArrow, LeftArrow, Mouse0 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>A KeyCode by its name, or by the names "right", "left" and "mouse 0".</summary>
        public static KeyCode Key(string name) => name switch
        {
            "right" => KeyCode.RightArrow,
            "left" => KeyCode.LeftArrow,
            "mouse 0" => KeyCode.Mouse0,
            _ => Enum.Parse<KeyCode>(name),
        };
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "chicken");
        public static void Quit() => World.End("Quit");
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>A shallow copy named NAME(Clone), with copies of the original's components.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            foreach (var c in original.components)
            {
                var part = (Component)c.MemberwiseClone();
                part.gameObject = copy;
                copy.components.Add(part);
            }
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => World.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            World.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponent<T>();

        /// <summary>Calls the method of that name, private or public, on each script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                World.Call(b, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>No hierarchy: the local position is the position.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localPosition { get => position; set => position = value; }
        public void Translate(Vector3 translation) => position += translation;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)World.Call(this, methodName));
        public void StartCoroutine(IEnumerator routine) => World.Step(new World.Routine { owner = this, body = routine });
        public void Invoke(string methodName, float time) => World.invokes.Add((World.time + time, this, methodName));
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Sprite sprite;
    }

    /// <summary>No physics simulation: the velocity is kept, the body does not move by it.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
    }

    public class Collider : Component { }

    public class Collider2D : Component { }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public int samples, channels, frequency;
        public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
        /// <summary>The samples, channels interleaved, from -1 to 1.</summary>
        public float[] data;

        public AudioClip(string name, int samples, int channels, int frequency)
        {
            this.name = name;
            this.samples = samples;
            this.channels = channels;
            this.frequency = frequency;
            data = new float[samples * channels];
        }

        /// <summary>Reads a 16-bit PCM WAV file.</summary>
        internal static AudioClip FromWav(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            int channels = BitConverter.ToInt16(b, 22), pos = 12;
            while (Encoding.ASCII.GetString(b, pos, 4) != "data")
            {
                pos += 8 + BitConverter.ToInt32(b, pos + 4);
            }
            int count = Math.Min(BitConverter.ToInt32(b, pos + 4), b.Length - pos - 8) / 2;
            var clip = new AudioClip(Path.GetFileName(path), count / channels, channels, BitConverter.ToInt32(b, 24));
            for (int i = 0; i < clip.data.Length; i++)
            {
                clip.data[i] = BitConverter.ToInt16(b, pos + 8 + 2 * i) / 32768f;
            }
            return clip;
        }
    }

    /// <summary>No sound device: it keeps what it would play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>The last clip played over the source's own.</summary>
        public AudioClip oneShot;
        double playAt = double.MaxValue;

        public bool isPlaying => World.time >= playAt - World.Epsilon;
        /// <summary>Seconds played since the clip last started.</summary>
        public float time => isPlaying ? (float)(World.time - playAt) : 0;
        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float delay) => playAt = World.time + delay;
        public void PlayOneShot(AudioClip clip) => oneShot = clip;
        public void Stop() => playAt = double.MaxValue;
    }

    /// <summary>Only file:// addresses of WAV files, read at once.</summary>
    public class WWW
    {
        string path;
        public WWW(string url) { path = url.Substring("file://".Length); }

        public AudioClip GetAudioClip(bool threeD)
        {
            try
            {
                return AudioClip.FromWav(path);
            }
            catch (IOException)
            {
                return new AudioClip(Path.GetFileName(path), 0, 1, 44100) { loadState = AudioDataLoadState.Failed };
            }
        }
    }

    /// <summary>
    /// Each recording is filled from the next stretch of the 16-bit PCM WAV file that MICROPHONE_WAV names,
    /// wrapping at its end; silence where it is unset.
    /// </summary>
    public static class Microphone
    {
        internal static int next, count;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var clip = new AudioClip("mic " + ++count, lengthSec * frequency, 1, frequency);
            string path = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
            if (!string.IsNullOrEmpty(path))
            {
                float[] input = AudioClip.FromWav(path).data;
                for (int i = 0; i < clip.samples; i++)
                {
                    clip.data[i] = input[(next + i) % input.Length];
                }
                next = (next + clip.samples) % input.Length;
            }
            return clip;
        }

        /// <summary>The clip is filled when the recording starts, so there is nothing left to stop.</summary>
        public static void End(string deviceName) { }
    }

    /// <summary>
    /// The host's side: the level's objects and the frame loop. A frame is 1/60 s: Start once on each newly
    /// active script, then FixedUpdate, Update, the coroutines and Invoke calls that are due; Destroy takes
    /// effect and key edges end at the frame's end.
    /// </summary>
    public static class World
    {
        internal const double Epsilon = 1e-6;
        public static List<GameObject> objects = new List<GameObject>();
        public static double time;
        /// <summary>The scene load or quit that ended the run, else null.</summary>
        public static string ended;
        static int frame;
        static List<Routine> routines = new List<Routine>();
        internal static List<(double at, MonoBehaviour target, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        internal static List<Object> destroyed = new List<Object>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroyed.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            time = frame = 0;
            ended = null;
            Microphone.next = Microphone.count = 0;
        }

        public static GameObject Find(string name) => objects.Find(o => o.name == name);

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
            Input.up.Add(key);
        }

        internal static void End(string what)
        {
            Console.WriteLine(what);
            ended = what;
        }

        /// <summary>Runs the frames of that many seconds, or until the run ends.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds * 60); n > 0 && ended == null; n--)
            {
                Frame();
            }
        }

        /// <summary>Calls Start once on each newly active script; returns the active scripts.</summary>
        public static List<MonoBehaviour> StartScripts()
        {
            var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in live.Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            return live;
        }

        static void Frame()
        {
            time = ++frame / 60.0;
            var live = StartScripts();
            live.ForEach(b => Call(b, "FixedUpdate"));
            live.ForEach(b => Call(b, "Update"));
            foreach (var r in routines.ToList())
            {
                if (!objects.Contains(r.owner.gameObject) || !r.owner.gameObject.activeSelf)
                {
                    routines.Remove(r);
                }
                else if (r.at <= time + Epsilon)
                {
                    routines.Remove(r);
                    Step(r);
                }
            }
            foreach (var due in invokes.Where(i => i.at <= time + Epsilon).ToList())
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            objects.RemoveAll(o => destroyed.Contains(o));
            destroyed.Clear();
            Input.down.Clear();
            Input.up.Clear();
        }

        /// <summary>Runs a coroutine to its next yield: null or any other value waits a frame.</summary>
        internal static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            r.at = time + (r.body.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
            routines.Add(r);
        }

        /// <summary>Calls a message by name, private or public, as Unity does; an exception is logged.</summary>
        internal static object Call(object target, string method, object value = null)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic { }

    public class Image : Graphic { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => World.End("LoadScene " + sceneBuildIndex);
    }
}
