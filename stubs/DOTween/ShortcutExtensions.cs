// Stand-in for DOTween (DG.Tweening): the shortcut tweens src calls, run over frames by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            TweenRunner.Start(target, "alpha", duration, null, p => target.alpha = p >= 1f ? endValue : from + (endValue - from) * OutQuad(p));
        }

        public static void DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.localPosition.x;
            TweenRunner.Start(target, "localPosition.x", duration, null, p =>
            {
                float x = p >= 1f ? endValue : from + (endValue - from) * OutQuad(p);
                target.localPosition = new Vector3(snapping ? (float)Math.Round(x) : x, target.localPosition.y, target.localPosition.z);
            });
        }

        // Shakes the scale by punch in vibrato half-waves (one at least) that die down, and ends at the
        // starting scale. Elasticity scales the swings past the start (0: none). A punch started over
        // a running one keeps that one's starting scale, so the object still comes back to it.
        public static void DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            object running = TweenRunner.From(target, "localScale");
            Vector3 rest = running is Vector3 v ? v : target.localScale;
            int waves = Math.Max(1, vibrato);
            TweenRunner.Start(target, "localScale", duration, rest, p =>
            {
                float swing = Mathf.Sin(Mathf.PI * waves * p);
                if (swing < 0f)
                {
                    swing *= Mathf.Clamp01(elasticity);
                }
                target.localScale = p >= 1f ? rest : rest + punch * (swing * (1f - p));
            });
        }

        // DOTween's default ease.
        static float OutQuad(float p)
        {
            return 1f - (1f - p) * (1f - p);
        }
    }

    // Advances each running tween every frame by the frame clock; made on the first tween and kept
    // across scene loads. A tween whose target is destroyed is dropped; a new tween on the same target
    // and property replaces the running one. Its list goes with it on EngineLoop.Reset.
    sealed class TweenRunner : MonoBehaviour
    {
        sealed class Tween
        {
            public UnityEngine.Object target;
            public string property;
            public float start;
            public float duration;
            public object from;
            public Action<float> apply;
        }

        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Start(UnityEngine.Object target, string property, float duration, object from, Action<float> apply)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.RemoveAll(t => ReferenceEquals(t.target, target) && t.property == property);
            instance.tweens.Add(new Tween { target = target, property = property, start = Time.time, duration = duration, from = from, apply = apply });
        }

        // The starting value kept by the running tween of a target and property, or null.
        internal static object From(UnityEngine.Object target, string property)
        {
            if (instance == null)
            {
                return null;
            }
            Tween running = instance.tweens.Find(t => ReferenceEquals(t.target, target) && t.property == property);
            return running != null ? running.from : null;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                float elapsed = Time.time - tween.start;
                bool done = elapsed + 1e-4f >= tween.duration;
                if (done)
                {
                    tweens.Remove(tween);
                }
                try
                {
                    tween.apply(done ? 1f : elapsed / tween.duration);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
