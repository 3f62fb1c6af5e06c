// Stand-in for DOTween's shortcut and settings extensions (DG.Tweening.ShortcutExtensions,
// DOTweenModuleUI, TweenSettingsExtensions): a plain stand-in written for this project, with only the
// shortcuts the game calls. See DOTween.cs for how a tween runs.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Scales the transform's localScale to (endValue, endValue, endValue).</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenManager.Add(new Tweener(target,
                () => ToArray(target.localScale),
                v => target.localScale = new Vector3(v[0], v[1], v[2]),
                new[] { endValue, endValue, endValue }, duration));
        }

        /// <summary>Moves the transform's localPosition to endValue.</summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new Tweener(target,
                () => ToArray(target.localPosition),
                v => target.localPosition = new Vector3(v[0], v[1], v[2]),
                ToArray(endValue), duration));
        }

        /// <summary>Moves the transform's localPosition.y to endValue (x and z are left as they are).</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new Tweener(target,
                () => new[] { target.localPosition.y },
                v =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, v[0], p.z);
                },
                new[] { endValue }, duration));
        }

        /// <summary>Turns the transform's local euler angles to endValue (Fast: the shortest way per
        /// axis; other modes: the whole difference).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenManager.Add(new Tweener(target,
                () => ToArray(target.localEulerAngles),
                v => target.localRotation = Quaternion.Euler(v[0], v[1], v[2]),
                ToArray(endValue), duration,
                (start, end) =>
                {
                    var change = new float[3];
                    for (int i = 0; i < 3; i++)
                        change[i] = mode == RotateMode.Fast ? ShortestAngle(start[i], end[i]) : end[i] - start[i];
                    return change;
                }));
        }

        /// <summary>Kills the tweens on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float[] ToArray(Vector3 v)
        {
            return new[] { v.x, v.y, v.z };
        }

        static float ShortestAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
                d -= 360f;
            else if (d <= -180f)
                d += 360f;
            return d;
        }
    }

    /// <summary>The UI shortcuts (DOTween's UI module).</summary>
    public static class DOTweenModuleUI
    {
        /// <summary>Fades the graphic's color alpha to endValue (r, g, b are left as they are).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenManager.Add(new Tweener(target,
                () => new[] { target.color.a },
                v =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, v[0]);
                },
                new[] { endValue }, duration));
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Keeps the ease; the stand-in does not apply it (tweens move linearly).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        /// <summary>Loops the tween (-1: forever) with Restart.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        /// <summary>Loops the tween (-1: forever); Incremental adds the same change again each loop.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Runs the action once the tween has reached its end (never for endless loops).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
