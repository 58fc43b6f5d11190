// Small working replacement for the tween library (DG.Tweening), written from its callers in this
// project: transform tweens, sequences, ids, eases, delays and loops. The engine stand-in advances
// every tween once a frame, on game time; a tween takes its start value when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public enum Ease { Linear, OutQuad, OutCubic, InOutBack, OutBounce, InBounce }

    public enum LoopType { Restart, Yoyo }

    public class Tween {
        internal object id;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;
        internal bool begun;
        readonly UnityEngine.Object target;

        internal Tween(UnityEngine.Object target, float duration) {
            this.target = target;
            this.duration = duration;
            DOTween.active.Add(this);
        }

        /// <summary>
        /// The setters here return Tween rather than the caller's own type, as DOTween's generic
        /// setters do, so a Sequence passed through SetId or SetEase is typed as a plain Tween
        /// afterwards.
        /// </summary>
        public Tween SetId(object id) {
            this.id = id;
            return this;
        }

        public Tween SetEase(Ease ease) {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay) {
            this.delay = delay;
            return this;
        }

        // -1 loops for ever.
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        internal virtual bool Dead => target is not null && !target;

        // Shows the tween as it is t seconds past its delay; true once its last loop has played.
        internal bool Goto(float t) {
            if (!begun) {
                begun = true;
                begin?.Invoke();
            }
            bool done = loops >= 0 && t >= duration * loops;
            int n = duration > 0 ? (int)(t / duration) : 0;
            float local = t - n * duration;
            if (done) {
                n = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && n % 2 == 1) local = duration - local;
            apply(Eval(duration > 0 ? local / duration : 1));
            return done;
        }

        float Eval(float t) {
            const float s = 1.70158f * 1.525f;
            switch (ease) {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutBack:
                    t *= 2;
                    return t < 1 ? t * t * ((s + 1) * t - s) / 2 : ((t -= 2) * t * ((s + 1) * t + s) + 2) / 2;
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        static float Bounce(float t) {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + .75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + .9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + .984375f;
        }
    }

    public class Sequence : Tween {
        readonly List<(float at, Tween tween)> parts = new List<(float, Tween)>();

        internal Sequence() : base(null, 0) {
            ease = Ease.Linear;
            apply = Show;
        }

        public Sequence Append(Tween t) {
            DOTween.active.Remove(t);
            parts.Add((duration + t.delay, t));
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval) {
            duration += interval;
            return this;
        }

        internal override bool Dead => parts.Exists(p => p.tween.Dead);

        void Show(float f) {
            foreach (var (at, tween) in parts)
                if (f * duration >= at || tween.begun) tween.Goto(Math.Max(0, f * duration - at));
        }
    }

    /// <summary>
    /// Kill here matches ids alone, whereas DOTween's Kill also stops tweens whose target is the
    /// given object.
    /// </summary>
    public static class DOTween {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        // Stops every tween whose id equals this one.
        public static int Kill(object id) => active.RemoveAll(t => Equals(t.id, id));

        internal static void Step(float dt) {
            foreach (var t in active.ToArray()) {
                t.elapsed += dt;
                if (t.Dead || t.elapsed >= t.delay && t.Goto(t.elapsed - t.delay)) active.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions {
        // Moves the value that get reads and set writes from where it is at the start towards to.
        static Tween To(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) {
            var from = Vector3.zero;
            return new Tween(t, duration) { begin = () => from = get(), apply = f => set(from + (to - from) * f) };
        }

        public static Tween DOMove(this Transform t, Vector3 to, float duration) => To(t, () => t.position, v => t.position = v, to, duration);

        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration) => To(t, () => t.localPosition, v => t.localPosition = v, to, duration);

        // Turns about z the shorter way round.
        public static Tween DORotate(this Transform t, Vector3 to, float duration) {
            float from = 0, by = 0;
            return new Tween(t, duration) {
                begin = () => {
                    from = t.eulerZ;
                    by = ((to.z - from) % 360 + 540) % 360 - 180;
                },
                apply = f => t.eulerZ = from + by * f
            };
        }

        public static Tween DOScale(this Transform t, Vector3 to, float duration) => To(t, () => t.localScale, v => t.localScale = v, to, duration);

        // Swings vibrato times about the start scale towards punch, dying out; elasticity scales the
        // swings back past the start.
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) {
            var from = Vector3.zero;
            return new Tween(t, duration) {
                ease = Ease.Linear,
                begin = () => from = t.localScale,
                apply = f => {
                    float swing = MathF.Sin(f * vibrato * 2 * MathF.PI) * (1 - f);
                    t.localScale = from + punch * (swing < 0 ? swing * elasticity : swing);
                }
            };
        }
    }
}
