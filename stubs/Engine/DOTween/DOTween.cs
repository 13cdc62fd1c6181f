// Stand-in for DOTween (DG.Tweening): the shortcuts the scripts call (DOFade, DOLocalMove(X/Y), DOMoveX/Y, DOAnchorPos, DOFillAmount, DOKill) and SetEase/SetDelay/OnComplete/From. Engine.Frame moves each tween to its end over its duration (game time) and then calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal float m_DelayElapsed;
        internal float m_Elapsed;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal bool m_Started;
        internal bool m_Active = true;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        // Moves to the end, calls OnComplete, and stops.
        public void Complete()
        {
            if (!m_Active)
                return;
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            Apply(1f);
            m_Active = false;
            if (m_OnComplete != null)
                m_OnComplete();
        }

        public void Kill(bool complete = false)
        {
            if (complete)
                Complete();
            m_Active = false;
        }

        public bool IsActive()
        {
            return m_Active;
        }

        internal void Update(float dt)
        {
            if (m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay)
                    return;
                dt = m_DelayElapsed - m_Delay;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            m_Elapsed += dt;
            if (m_Duration > 0f && m_Elapsed < m_Duration)
                Apply(Eased(m_Elapsed / m_Duration));
            else
                Complete();
        }

        float Eased(float t)
        {
            switch (m_Ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    // A value read at start-up (after the delay) and moved to endValue.
    internal sealed class Tweener<T> : Tweener
    {
        readonly Func<T> m_Getter;
        readonly Action<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        T m_StartValue;
        T m_EndValue;

        internal Tweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
            m_Lerp = lerp;
            DOTween.s_Tweens.Add(this);
        }

        internal override void Startup()
        {
            m_StartValue = m_Getter();
        }

        internal override void Apply(float t)
        {
            m_Setter(t >= 1f ? m_EndValue : m_Lerp(m_StartValue, m_EndValue, t));
        }

        // From(): the target jumps now to the given value and tweens back to where it was.
        internal override void MakeFrom()
        {
            T current = m_Getter();
            m_StartValue = m_EndValue;
            m_EndValue = current;
            m_Started = true;
            m_Setter(m_StartValue);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        // Called by Engine.Frame with the frame's game time (Time.deltaTime).
        internal static void UpdateAll()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                UnityEngine.Object target = tween.m_Target as UnityEngine.Object;
                if (tween.m_Active && !ReferenceEquals(target, null) && !target)
                    tween.m_Active = false;
                if (tween.m_Active)
                    tween.Update(Time.deltaTime);
            }
            s_Tweens.RemoveAll(t => !t.m_Active);
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Active && tween.m_Target == target)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Reset()
        {
            s_Tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping)
        {
            return snapping ? Mathf.Round(v) : v;
        }

        static Tweener Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration, bool snapping = false)
        {
            return new Tweener<float>(target, getter, v => setter(Snap(v, snapping)), endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener<Vector3>(target, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v,
                endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener<Vector2>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v,
                endValue, duration, Vector2.LerpUnclamped);
        }

        // Kills the tweens whose target is this component; with complete, they first jump to their end and call OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
