// Stand-in for DOTween (DG.Tweening): tweens and sequences that run over the frames, with only the
// members the scripts call. A tween takes its start value when it starts; a tween whose target is
// destroyed or null is dropped silently (safe mode), and so is a sequence that reaches one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutQuad, Linear }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool killed;

        internal virtual bool Dead => false;
        /// <summary>Moves to local time t; false when the tween had to be dropped.</summary>
        internal abstract bool Goto(float t);
        internal abstract void Rewind();

        /// <summary>Advances by dt; true once it has completed or been dropped.</summary>
        internal bool Step(float dt)
        {
            if (killed) return true;
            elapsed += dt;
            const float epsilon = 1e-4f;
            while (loops != 1 && duration > 0 && elapsed >= duration - epsilon)
            {
                if (!Goto(duration)) return true;
                elapsed -= duration;
                if (loops > 0) loops--;
                Rewind();
            }
            bool done = elapsed >= duration - epsilon;
            if (!Goto(done ? duration : elapsed)) return true;
            if (!done) return false;
            if (onComplete != null) Engine.Guard(() => onComplete());
            return true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Object target;
        readonly Func<Action<float>> start;
        Action<float> apply;

        internal Tweener(Object target, float duration, Func<Action<float>> start)
        {
            this.target = target; this.duration = duration; this.start = start;
        }

        internal bool Targets(Object o) => ReferenceEquals(target, o);
        internal override bool Dead => !target;
        internal override void Rewind() { }
        internal override bool Goto(float t)
        {
            if (Dead) return false;
            apply ??= start();
            apply(duration > 0 ? t / duration : 1);
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        int next;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((duration, t, null));
            duration += t.duration * Math.Max(1, t.loops);
            return this;
        }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { items.Add((duration, null, callback)); return this; }

        internal override void Rewind()
        {
            next = 0;
            foreach (var i in items) if (i.tween != null) i.tween.elapsed = 0;
        }

        internal override bool Goto(float t)
        {
            for (int k = next; k < items.Count && items[k].at <= t; k++)
            {
                var (at, tween, callback) = items[k];
                if (tween == null) { next = k + 1; Engine.Guard(() => callback()); continue; }
                if (tween.Dead) return false;
                tween.elapsed = 0;
                if (!tween.Step(t - at)) return true;
                next = k + 1;
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());
        /// <summary>
        /// KillAll returns nothing here, whereas DOTween's KillAll returns the number of tweens
        /// killed.
        /// </summary>
        public static void KillAll() { foreach (var t in tweens) t.killed = true; tweens.Clear(); }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
                if (t.Dead || t.Step(dt)) tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// The ease is ignored in this stub, so every tween runs linearly; DOTween applies the
        /// given ease, and OutQuad by default.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Action<float>> start) => DOTween.Add(new Tweener(target, duration, start));

        static Tweener Move(Transform t, float duration, bool local, Func<Vector3, Vector3> to) => To(t, duration, () =>
        {
            Vector3 from = local ? t.localPosition : t.position, end = to(from);
            return p => { if (local) t.localPosition = Vector3.Lerp(from, end, p); else t.position = Vector3.Lerp(from, end, p); };
        });

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) => Move(t, duration, false, _ => to);
        public static Tweener DOMoveY(this Transform t, float to, float duration) => Move(t, duration, false, f => new Vector3(f.x, to, f.z));
        /// <summary>
        /// snapping is ignored here, whereas DOTween rounds the moved values to integers when it is
        /// true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration, bool snapping = false) => Move(t, duration, true, _ => to);
        public static Tweener DOLocalMoveX(this Transform t, float to, float duration, bool snapping = false) => Move(t, duration, true, f => new Vector3(to, f.y, f.z));
        public static Tweener DOLocalMoveY(this Transform t, float to, float duration, bool snapping = false) => Move(t, duration, true, f => new Vector3(f.x, to, f.z));

        public static Tweener DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);
        public static Tweener DOScale(this Transform t, Vector3 to, float duration) => To(t, duration, () =>
        {
            var from = t.localScale;
            return p => t.localScale = Vector3.Lerp(from, to, p);
        });

        /// <summary>
        /// Only the z angle turns here; DOTween rotates toward all three components of the target.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) => To(t, duration, () =>
        {
            float from = t.eulerAngles.z, delta = to.z - from;
            if (mode == RotateMode.Fast) delta = ((delta % 360) + 540) % 360 - 180;
            return p => t.eulerAngles = new Vector3(0, 0, from + delta * p);
        });

        /// <summary>
        /// randomness is ignored here, and only z shakes, as a fading sine; DOTween shakes all
        /// three axes with random offsets.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness) => To(t, duration, () =>
        {
            float from = t.eulerAngles.z;
            return p => t.eulerAngles = new Vector3(0, 0, from + strength * (1 - p) * (float)Math.Sin(p * vibrato * 2 * Math.PI));
        });

        public static Tweener DOFade(this SpriteRenderer r, float to, float duration) => To(r, duration, () =>
        {
            var from = r.color.a;
            return p => r.color = new Color(r.color.r, r.color.g, r.color.b, from + (to - from) * p);
        });

        public static Tweener DOFade(this Graphic g, float to, float duration) => To(g, duration, () =>
        {
            var from = g.color.a;
            return p => g.color = new Color(g.color.r, g.color.g, g.color.b, from + (to - from) * p);
        });

        public static int DOKill(this Transform t)
        {
            var mine = DOTween.tweens.OfType<Tweener>().Where(w => w.Targets(t)).ToList();
            foreach (var w in mine) { w.killed = true; DOTween.tweens.Remove(w); }
            return mine.Count;
        }
    }
}

namespace DG.Tweening.Core { static class Namespace { } }
namespace DG.Tweening.Plugins { static class Namespace { } }
