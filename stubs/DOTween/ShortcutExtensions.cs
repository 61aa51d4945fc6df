// Stand-in for DOTween (DG.Tweening.ShortcutExtensions and the UI module): tween shortcuts on Transform, Material and UI.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, Lerp, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOLocalMoveAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOLocalMoveAxis(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return DOLocalMoveAxis(target, 2, endValue, duration);
        }

        // Tweens one axis (0 x, 1 y, 2 z) of the local position and leaves the others as they are.
        private static Tweener DOLocalMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localPosition[axis], v =>
            {
                var p = target.localPosition;
                p[axis] = v;
                target.localPosition = p;
            }, Lerp, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Lerp, endValue, duration);
        }

        /// <summary>
        /// Fast: the shortest turn to the end rotation. FastBeyond360: the euler angles move as
        /// given, so (0, 0, -360) is one full turn.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), Lerp, endValue, duration);
            }
            var end = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            return new ValueTweener<Quaternion>(target, () => target.localRotation, v => target.localRotation = v, Quaternion.Slerp, end, duration);
        }

        /// <summary>
        /// Shakes the local rotation by up to strength degrees, vibrato shakes per second, and
        /// comes back to the start rotation at the end.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return new ShakeRotationTweener(target, duration, strength, vibrato, randomness, fadeOut);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return new ValueTweener<float>(target, () => target.GetFloat(property), v => target.SetFloat(property, v), Lerp, endValue, duration);
        }

        /// <summary>
        /// Kills the tweens started on this component (its transform shortcuts are on the transform).
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, v =>
            {
                var c = target.color;
                c.a = v;
                target.color = c;
            }, Lerp, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v, Lerp, endValue, duration);
        }
    }
}
