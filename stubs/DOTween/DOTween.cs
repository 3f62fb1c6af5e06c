// Stand-in for DOTween (DG.Tweening): a plain stand-in written for this project, holding only what
// the game calls. A tween moves its value in a straight line (eases are kept, not applied) from the
// value it finds when it starts to its end value over its duration, one step per engine frame
// (EngineHost.FrameHooks), then runs OnComplete. Loops: Restart jumps back, Yoyo runs back,
// Incremental adds the same change again each loop; -1 loops forever. A tween whose target was
// destroyed stops without completing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash,
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// <summary>A running animation. Made by the DO... shortcuts, set up by the Set.../On... extensions.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool active = true;

        /// <summary>The object the tween animates (a Transform, an Image...), as in DOTween.</summary>
        public object target { get; internal set; }

        /// <summary>The ease asked for; kept, not applied (the stand-in always moves linearly).</summary>
        public Ease easeType { get; internal set; } = Ease.OutQuad;

        internal abstract void Startup();
        internal abstract void Apply(float fraction, int loop);

        /// <summary>Stops the tween; with complete, first sets the end value and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
                return;
            if (complete && loops != -1)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Finish();
                return;
            }
            active = false;
            TweenManager.Remove(this);
        }

        public bool IsActive()
        {
            return active;
        }

        internal bool TargetDestroyed()
        {
            return target is UnityEngine.Object unityObject && !unityObject;
        }

        /// <summary>Advances the tween by dt seconds (called once a frame).</summary>
        internal void Step(float dt)
        {
            if (!active)
                return;
            if (TargetDestroyed())
            {
                active = false;
                TweenManager.Remove(this);
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            elapsed += dt;
            // A small tolerance, as the engine's timers have: 15 frames of 0.02 s end a 0.3 s tween.
            while (active && elapsed >= duration - 1e-5f)
            {
                bool last = loops != -1 && completedLoops + 1 >= loops;
                if (last)
                {
                    Finish();
                    return;
                }
                Apply(1f, completedLoops);
                completedLoops++;
                elapsed = Math.Max(0f, elapsed - duration);
            }
            if (active)
                Apply(elapsed / duration, completedLoops);
        }

        void Finish()
        {
            int lastLoop = loops > 0 ? loops - 1 : completedLoops;
            Apply(1f, lastLoop);
            active = false;
            TweenManager.Remove(this);
            if (onComplete == null)
                return;
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                EngineHost.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value. The value is kept as a few floats (1 for a coordinate or an
    /// alpha, 3 for a vector or euler angles).</summary>
    public class Tweener : Tween
    {
        readonly Func<float[]> getter;
        readonly Action<float[]> setter;
        readonly float[] endValue;
        readonly Func<float[], float[], float[]> changeFrom;
        float[] start;
        float[] change;

        internal Tweener(object target, Func<float[]> getter, Action<float[]> setter, float[] endValue, float duration,
            Func<float[], float[], float[]> changeFrom = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.changeFrom = changeFrom;
        }

        internal override void Startup()
        {
            start = getter();
            if (changeFrom != null)
            {
                change = changeFrom(start, endValue);
            }
            else
            {
                change = new float[start.Length];
                for (int i = 0; i < start.Length; i++)
                    change[i] = endValue[i] - start[i];
            }
        }

        internal override void Apply(float fraction, int loop)
        {
            float factor;
            switch (loopType)
            {
                case LoopType.Incremental:
                    factor = loop + fraction;
                    break;
                case LoopType.Yoyo:
                    factor = loop % 2 == 0 ? fraction : 1f - fraction;
                    break;
                default:
                    factor = fraction;
                    break;
            }
            var value = new float[start.Length];
            for (int i = 0; i < start.Length; i++)
                value[i] = start[i] + change[i] * factor;
            setter(value);
        }
    }

    /// <summary>DOTween's static controls (only those the game or its host uses).</summary>
    public static class DOTween
    {
        /// <summary>Kills every tween (the host calls this when it resets the engine); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            List<Tween> all = TweenManager.All();
            foreach (Tween t in all)
                t.Kill(complete);
            return all.Count;
        }

        /// <summary>Kills the tweens of the given target; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            List<Tween> found = TweenManager.All().Where(t => Equals(t.target, target)).ToList();
            foreach (Tween t in found)
                t.Kill(complete);
            return found.Count;
        }

        /// <summary>The number of tweens still running.</summary>
        public static int TotalPlayingTweens()
        {
            return TweenManager.All().Count;
        }
    }

    /// <summary>The running tweens, stepped once a frame from EngineHost.FrameHooks.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int lastTickFrame = -1;

        internal static T Add<T>(T tween) where T : Tween
        {
            // EngineHost.Reset() drops the frame hooks; tweens left from before it would be stale.
            int frame = EngineHost.Frame;
            if (tweens.Count > 0 && lastTickFrame != frame && lastTickFrame != frame - 1)
                tweens.Clear();
            EngineHost.FrameHooks -= Tick;
            EngineHost.FrameHooks += Tick;
            lastTickFrame = frame;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static List<Tween> All()
        {
            return tweens.Where(t => t.active).ToList();
        }

        static void Tick()
        {
            lastTickFrame = EngineHost.Frame;
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToList())
                t.Step(dt);
        }
    }
}
