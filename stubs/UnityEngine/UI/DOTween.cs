// Stand-in for the DOTween plug-in (not the real plug-in): the Transform shortcuts, Tween/Tweener,
// OnComplete and LoopType as the scripts use them. Tweens run on the frame loop from a runner object named
// "DOTween" (kept across scene loads, made on first use), with DOTween's default OutQuad ease; the start
// value is taken on the tween's first step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only the values exist in this stub: it has no SetLoops, so every tween runs once and ends,
    /// whereas in DOTween SetLoops repeats a tween in one of these ways.
    /// </summary>
    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
        Incremental = 2,
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal Transform target;
        internal float duration;
        internal float elapsed;

        internal abstract void Apply(float t);

        internal void Complete()
        {
            Apply(1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Start;
        Action<float> m_Step;

        // start takes the start value and returns the setter for an eased time 0..1.
        internal Tweener(Transform target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            m_Start = start;
            DOTweenRunner.Add(this);
        }

        internal override void Apply(float t)
        {
            if (m_Step == null)
            {
                m_Step = m_Start();
            }
            m_Step(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Vector3.LerpUnclamped(from, endValue, t);
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DORotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return t => target.rotation = Quaternion.SlerpUnclamped(from, endValue, t);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion end = Quaternion.Euler(endValue);
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                return t => target.localRotation = Quaternion.SlerpUnclamped(from, end, t);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localScale.x;
                return t =>
                {
                    Vector3 s = target.localScale;
                    s.x = Mathf.LerpUnclamped(from, endValue, t);
                    target.localScale = s;
                };
            });
        }

        // Sends the target's tweens to their end (their OnComplete runs) and removes them.
        public static int DOComplete(this Transform target)
        {
            List<Tween> done = DOTweenRunner.Remove(target);
            foreach (Tween tween in done)
            {
                tween.Complete();
            }
            return done.Count;
        }

        // Removes the target's tweens where they are.
        public static int DOKill(this Transform target)
        {
            return DOTweenRunner.Remove(target).Count;
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenRunner s_Runner;

        internal static void Add(Tween tween)
        {
            if (s_Runner == null)
            {
                // A new runner means a new world: tweens of the old one are dropped.
                s_Tweens.Clear();
                GameObject go = new GameObject("DOTween");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenRunner>();
            }
            s_Tweens.Add(tween);
        }

        internal static List<Tween> Remove(Transform target)
        {
            List<Tween> removed = s_Tweens.FindAll(t => ReferenceEquals(t.target, target));
            s_Tweens.RemoveAll(t => ReferenceEquals(t.target, target));
            return removed;
        }

        void Update()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!s_Tweens.Contains(tween))
                {
                    continue;
                }
                if (tween.target == null)
                {
                    s_Tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                if (tween.elapsed >= tween.duration)
                {
                    s_Tweens.Remove(tween);
                    tween.Complete();
                    continue;
                }
                // OutQuad
                float t = tween.elapsed / tween.duration;
                tween.Apply(t * (2f - t));
            }
        }
    }
}
