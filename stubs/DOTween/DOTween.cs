// Stand-in for DOTween (Demigiant), DG.Tweening: tweens and sequences that reach their end values over their duration on the engine's frame loop (scaled time), then run their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween has many more eases than these four; here Evaluate treats every ease other than
    /// Linear and InCirc as OutQuad.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InCirc
    }

    public class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }
    }

    public abstract class Tween
    {
        internal float duration;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool isPlaying = true;
        internal bool active = true;
        internal float position;

        /// <summary>Moves the tween to a time from its start; returns false when its target is gone (the tween is then killed, as in DOTween's safe mode).</summary>
        internal abstract bool Goto(float time);

        internal void Advance(float deltaTime)
        {
            position = Math.Min(position + deltaTime, duration);
            if (!Goto(position))
            {
                active = false;
                return;
            }
            if (position >= duration)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                default:
                    return t * (2f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            ease = Ease.OutQuad;
        }

        internal override bool Goto(float time)
        {
            if (target == null)
            {
                return false;
            }
            // The start value is read when the tween first runs, as in DOTween.
            if (apply == null)
            {
                apply = startup();
            }
            apply(Evaluate(ease, duration > 0f ? Math.Min(time / duration, 1f) : 1f));
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private readonly List<float> starts = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Append(Tween tween)
        {
            TweenManager.Remove(tween);
            starts.Add(duration);
            items.Add(tween);
            duration += tween.duration;
        }

        internal override bool Goto(float time)
        {
            float local = duration > 0f ? Evaluate(ease, time / duration) * duration : 0f;
            for (int i = 0; i < items.Count; i++)
            {
                Tween item = items[i];
                if (!item.active || local < starts[i])
                {
                    continue;
                }
                item.Advance(Math.Min(local - starts[i], item.duration) - item.position);
            }
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return t =>
                {
                    Vector3 value = start + (endValue - start) * t;
                    target.position = snapping ? new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z)) : value;
                };
            }));
        }

        /// <summary>Turns each axis the short way round, as DOTween's default RotateMode.Fast.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 change = new Vector3(ShortAngle(start.x, endValue.x), ShortAngle(start.y, endValue.y), ShortAngle(start.z, endValue.z));
                return t => target.eulerAngles = start + change * t;
            }));
        }

        private static float ShortAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Nothing is checked before appending. DOTween warns and skips a tween that is already
        /// nested, and any append once the sequence has started. This stub adds the tween anyway
        /// and lengthens the sequence.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Append(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }
    }

    /// <summary>Runs the playing tweens once a frame from a hidden object, as DOTween's own [DOTween] object does.</summary>
    internal sealed class TweenManager : MonoBehaviour
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenManager instance;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenManager>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        private void Update()
        {
            // Unlike DOTween, there are no loops, pauses or kills from outside. A tween only
            // leaves the list when it completes or its target is destroyed, and in that second
            // case its OnComplete callback is not run.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.isPlaying)
                {
                    tween.Advance(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
