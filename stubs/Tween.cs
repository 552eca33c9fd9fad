// Stand-in for DigitalRuby.Tween (outside code that no registry serves): only what src/ calls, a Vector3
// tween that interpolates frame by frame, run as a coroutine on the tweened object by the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> Linear = t => t;
    }

    public class Vector3Tween
    {
        public Vector3 CurrentValue { get; internal set; }
    }

    /// <summary>Holds the running tweens of one object by key.</summary>
    public class TweenRunner : MonoBehaviour
    {
        internal Dictionary<object, Vector3Tween> running = new Dictionary<object, Vector3Tween>();
    }

    public static class GameObjectTweenExtensions
    {
        /// <summary>
        /// Calls progress each frame and completion once at the end; a new tween under the same key on the
        /// same object replaces the running one.
        /// </summary>
        public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration,
            Func<float, float> scaleFunc, Action<Vector3Tween> progress, Action<Vector3Tween> completion)
        {
            var runner = obj.GetComponent<TweenRunner>() ?? obj.AddComponent<TweenRunner>();
            var tween = new Vector3Tween { CurrentValue = start };
            runner.running[key] = tween;
            runner.StartCoroutine(Run(runner, key, tween, start, end, duration, scaleFunc, progress, completion));
            return tween;
        }

        static IEnumerator Run(TweenRunner runner, object key, Vector3Tween tween, Vector3 start, Vector3 end, float duration,
            Func<float, float> scaleFunc, Action<Vector3Tween> progress, Action<Vector3Tween> completion)
        {
            float t = 0;
            while (t < duration)
            {
                yield return null;
                if (runner.running.GetValueOrDefault(key) != tween)
                {
                    yield break;
                }
                t = Math.Min(t + Time.deltaTime, duration);
                tween.CurrentValue = Vector3.Lerp(start, end, scaleFunc(t / duration));
                progress(tween);
            }
            runner.running.Remove(key);
            completion(tween);
        }
    }
}
