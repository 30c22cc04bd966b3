// Small working replacement for the DOTween library (DG.Tweening), written here from the scripts' calls, with
// only the members they use. Tweens advance each frame by the engine's scaled time, through TweenRunner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { ErrorsOnly }
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear, OutQuad, InOutQuad, OutSine }

    public static class DOTween
    {
        static TweenRunner runner;

        static TweenRunner Runner => runner != null ? runner : (runner = new GameObject("[DOTween]").AddComponent<TweenRunner>());

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) => _ = Runner;
        internal static void Play(Tween tween) => Runner.tweens.Add(tween);
        internal static void Remove(Tween tween) => Runner.tweens.Remove(tween);
        public static Sequence Sequence() => new Sequence();

        public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            To(getter, setter, endValue, Vector3.one, duration);

        /// <summary>Tweens only the axes set in axes, from the value that the getter gives when the tween starts playing.</summary>
        internal static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, Vector3 axes, float duration) =>
            new Tween(duration, relative => {
                var start = getter();
                var end = start + Vector3.Scale(relative ? endValue : endValue - start, axes);
                return p => setter(getter() + Vector3.Scale(Vector3.LerpUnclamped(start, end, p) - getter(), axes));
            });
    }

    public class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal Func<bool, Action<float>> begin;
        Action<float> apply;
        Action onComplete;
        LoopType loopType;
        bool relative, killed, complete;
        float elapsed;

        /// <summary>begin takes the start value and gives what shows the tween at an eased progress.</summary>
        internal Tween(float duration, Func<bool, Action<float>> begin) {
            this.duration = duration;
            this.begin = begin;
            DOTween.Play(this);
        }

        internal bool started => apply != null;
        public Tween SetRelative() { relative = true; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public void Kill() => killed = true;
        public bool IsPlaying() => !killed && !complete;

        /// <summary>Advances by the frame's time; false once the tween is killed or complete.</summary>
        internal bool Update(float deltaTime) {
            if (killed) return false;
            elapsed += deltaTime;
            if (!Goto(elapsed)) return true;
            complete = true;
            onComplete?.Invoke();
            return false;
        }

        /// <summary>Shows the tween at a time from its start, loops included (-1 for ever); true once the last loop has ended.</summary>
        internal bool Goto(float time) {
            apply ??= begin(relative);
            var done = loops >= 0 && time >= duration * loops;
            var loop = done ? loops - 1 : (int)(time / duration);
            var p = done ? 1 : time / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(ease switch {
                Ease.Linear => p,
                Ease.InOutQuad => p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p),
                Ease.OutSine => (float)Math.Sin(p * Math.PI / 2),
                _ => p * (2 - p)
            });
            return done;
        }
    }

    /// <summary>Plays its tweens on one timeline; a tween put in it plays only as part of it.</summary>
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float last;

        internal Sequence() : base(0, null) {
            ease = Ease.Linear;
            begin = relative => Seek;
        }

        public Sequence Append(Tween tween) => Insert(last = duration, tween);
        public Sequence Join(Tween tween) => Insert(last, tween);

        public Sequence Insert(float atPosition, Tween tween) {
            DOTween.Remove(tween);
            items.Add((atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration * Math.Max(tween.loops, 1));
            return this;
        }

        public float Duration() => duration;

        /// <summary>A tween starts when the time reaches it, and once started follows the time both ways.</summary>
        void Seek(float p) {
            foreach (var (at, tween) in items) {
                if (tween.started || p * duration >= at) tween.Goto(Math.Max(0, p * duration - at));
            }
        }
    }

    /// <summary>The component that advances every playing tween each frame.</summary>
    public class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update() {
            foreach (var tween in tweens.ToArray()) {
                if (!tween.Update(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tween DOMoveX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, new Vector3(endValue, 0, 0), Vector3.right, duration);

        public static Tween DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, new Vector3(0, endValue, 0), Vector3.up, duration);

        public static Tween DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, new Vector3(0, endValue, 0), Vector3.up, duration);

        public static Tween DOMove(this Rigidbody target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tween(duration, relative => {
                var start = target.rotation;
                var end = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
                return p => target.rotation = Quaternion.Slerp(start, end, p);
            });

        /// <summary>Shakes along punch, dying out, and ends where it began.</summary>
        public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
            new Tween(duration, relative => {
                var start = target.position;
                return p => target.position = start + punch * ((float)Math.Sin(p * vibrato * Math.PI) * (1 - p));
            });
    }
}
