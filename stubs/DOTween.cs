// Stand-in for the DOTween tweening library (DG.Tweening): a plain replacement with the members
// the scripts call, not DOTween's code. Tweens run in the engine stand-in's frame loop, in scaled
// time or, with SetUpdate(true), in unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal float m_Elapsed;
        internal bool m_Unscaled;
        internal bool m_Started;
        internal bool m_Killed;
        internal Action m_Begin;
        internal Action<float> m_Apply;
        internal TweenCallback m_OnComplete;

        public void Kill(bool complete = false)
        {
            if (m_Killed) return;
            if (complete) { m_Apply(1f); m_OnComplete?.Invoke(); }
            m_Killed = true;
        }
    }

    public class Tweener : Tween
    {
        public Tweener SetDelay(float delay) { m_Delay = delay; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { m_Unscaled = isIndependentUpdate; return this; }
        public Tweener OnComplete(TweenCallback action) { m_OnComplete = action; return this; }
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        public static int KillAll(bool complete = false)
        {
            Tween[] all = s_Tweens.ToArray();
            foreach (Tween tween in all) tween.Kill(complete);
            s_Tweens.Clear();
            return all.Length;
        }

        internal static Tweener add(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            Tweener tween = new Tweener { m_Target = target, m_Duration = duration };
            float start = 0f;
            tween.m_Begin = () => start = getter();
            // Values move linearly over t in this stub, unlike DOTween, whose default ease is
            // OutQuad.
            tween.m_Apply = t => setter(start + (endValue - start) * t);
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void kill(object target)
        {
            foreach (Tween tween in s_Tweens) if (tween.m_Target == target) tween.Kill();
        }

        internal static void update()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Killed) continue;
                if (tween.m_Target is UnityEngine.Object target && target == null) { tween.Kill(); continue; }
                tween.m_Elapsed += tween.m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float time = tween.m_Elapsed - tween.m_Delay;
                if (time < 0f) continue;
                if (!tween.m_Started) { tween.m_Started = true; tween.m_Begin(); }
                float t = tween.m_Duration <= 0f ? 1f : Mathf.Min(1f, time / tween.m_Duration);
                tween.m_Apply(t);
                if (t >= 1f)
                {
                    tween.m_Killed = true;
                    tween.m_OnComplete?.Invoke();
                }
            }
            s_Tweens.RemoveAll(tween => tween.m_Killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.add(target, duration, () => target.localScale.x, v => target.localScale = new Vector3(v, v, v), endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.add(target, duration, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.add(target, duration, () => target.color.a, v => target.color.a = v, endValue);
        }

        /// <summary>
        /// In this stub the complete flag is ignored and the method returns 0, unlike DOTween,
        /// which can complete the tweens before killing them and returns how many it killed.
        /// </summary>
        public static int DOKill(this Transform target, bool complete = false)
        {
            DOTween.kill(target);
            return 0;
        }
    }
}
