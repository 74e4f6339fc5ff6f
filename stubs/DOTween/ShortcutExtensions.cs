// Stand-in for DOTween written for this project: the DO* shortcut methods the game calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, endValue, snapping, () => target.position.x,
                v => target.position = new Vector3(v, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, endValue, snapping, () => target.position.y,
                v => target.position = new Vector3(target.position.x, v, target.position.z));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, endValue, snapping, () => target.anchoredPosition.x,
                v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, endValue, snapping, () => target.anchoredPosition.y,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localScale,
                e => target.localScale = start + (endValue - start) * e));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // LocalAxisAdd turns by endValue from wherever the tween starts.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = endValue;
            // In Fast mode this stub lerps each Euler angle directly, so going from 350 to 10
            // turns 340 degrees backward, where DOTween's Fast takes the shortest way of 20
            // degrees.
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                start = target.localEulerAngles;
                end = mode == RotateMode.LocalAxisAdd ? start + endValue : endValue;
            }, e => target.localEulerAngles = start + (end - start) * e));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = endValue;
            return DOTween.Add(new Tweener(target, duration, () => start = target.color,
                e => target.color = Color.LerpUnclamped(start, endValue, e)));
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            return Shake(target, duration, strength, vibrato, fadeOut, () => start = target.localScale,
                offset => target.localScale = start + offset);
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector2 start = Vector2.zero;
            return Shake(target, duration, strength, vibrato, fadeOut, () => start = target.anchoredPosition,
                offset => target.anchoredPosition = new Vector2(Snap(start.x + offset.x, snapping), Snap(start.y + offset.y, snapping)));
        }

        /// <summary>
        /// Snapping rounds every intermediate value as well as the last one.
        /// </summary>
        static Tweener Float(Object target, float duration, float endValue, bool snapping,
            System.Func<float> get, System.Action<float> set)
        {
            float start = 0f;
            return DOTween.Add(new Tweener(target, duration, () => start = get(),
                e => set(Snap(start + (endValue - start) * e, snapping))));
        }

        // Jumps to a new random offset vibrato times over the duration (smaller as it fades out),
        // and ends with a zero offset. randomness is accepted from the callers but not used.
        static Tweener Shake(Object target, float duration, float strength, int vibrato, bool fadeOut,
            System.Action capture, System.Action<Vector3> setOffset)
        {
            Vector3 offset = Vector3.zero;
            int segment = -1;
            Tweener tween = new Tweener(target, duration, () => { segment = -1; capture(); }, p =>
            {
                if (p >= 1f)
                {
                    setOffset(Vector3.zero);
                    return;
                }
                int s = (int)(p * System.Math.Max(vibrato, 1));
                if (s != segment)
                {
                    segment = s;
                    offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength;
                }
                setOffset(offset * (fadeOut ? 1f - p : 1f));
            });
            return DOTween.Add(tween.SetEase(Ease.Linear));
        }

        static float Snap(float value, bool snapping)
        {
            return snapping ? Mathf.RoundToInt(value) : value;
        }
    }
}
