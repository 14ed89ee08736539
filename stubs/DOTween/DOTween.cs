// Stand-in for DOTween (DG.Tweening): a small working replacement; material colour tweens stepped once a frame, eased, killable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, OutSine, OutQuad }

    /// <summary>A running animation. Steps once a frame until its duration is over or it is killed.</summary>
    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started;
        internal bool active = true;

        public bool IsActive() { return active; }

        public void Kill()
        {
            if (!active) return;
            active = false;
            DOTween.tweens.Remove(this);
        }

        internal virtual void Begin() { }
        internal virtual void Apply(float easedTime) { }

        /// <summary>Advances by deltaTime; the first step takes the start value. Returns false once finished.</summary>
        internal bool Step(float deltaTime)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += deltaTime;
            if (duration <= 0f || elapsed >= duration)
            {
                Apply(1f);
                return false;
            }
            Apply(EaseCurve.Evaluate(ease, elapsed / duration));
            return true;
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween { }

    internal sealed class MaterialColorTweener : Tweener
    {
        private readonly Material _material;
        private readonly string _property;
        private readonly Color _end;
        private Color _start;

        public MaterialColorTweener(Material material, string property, Color end, float duration)
        {
            _material = material;
            _property = property;
            _end = end;
            target = material;
            this.duration = duration;
        }

        internal override void Begin() { _start = _material.GetColor(_property); }

        internal override void Apply(float easedTime)
        {
            _material.SetColor(_property, easedTime >= 1f ? _end : Color.Lerp(_start, _end, easedTime));
        }
    }

    internal static class EaseCurve
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                default: return 1f - (1f - t) * (1f - t); // OutQuad, also for Unset
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            // Tweens step at Engine frame end, whereas DOTween by default updates its tweens
            // during Update.
            Engine.FrameEnd += StepAll;
            Engine.SceneReset += () =>
            {
                foreach (var tween in tweens) tween.active = false;
                tweens.Clear();
            };
        }

        /// <summary>Nothing to set up; tweens also work without it.</summary>
        public static void Init() { }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static int KillTarget(object target)
        {
            var killed = tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (var tween in killed) tween.Kill();
            return killed.Count;
        }

        private static void StepAll()
        {
            float deltaTime = Time.deltaTime;
            // A tween added during a frame end's stepping first steps at the next frame end.
            foreach (var tween in tweens.ToArray())
            {
                if (tween.active && !tween.Step(deltaTime))
                {
                    tween.Kill();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Material material, Color endValue, string property, float duration)
        {
            return DOTween.Add(new MaterialColorTweener(material, property, endValue, duration));
        }

        public static int DOKill(this Component target) { return DOTween.KillTarget(target); }

        public static int DOKill(this Material target) { return DOTween.KillTarget(target); }
    }
}
