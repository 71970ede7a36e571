// Stands in for DOTween's shortcut tweens on Unity components (DG.Tweening.ShortcutExtensions and its UI module).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly Func<float, float, float, float> LerpFloat = (a, b, t) => a + (b - a) * t;
        static readonly Func<Vector2, Vector2, float, Vector2> LerpVector2 = (a, b, t) => a + (b - a) * t;

        /// <summary>
        /// Kills only tweens that Play has added to the playing list, and returns nothing; DOTween
        /// kills every tween on this target, playing or paused, and returns how many it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.KillTarget(target, complete);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.alpha, x => target.alpha = x, endValue, duration, LerpFloat);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, LerpVector2);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, LerpFloat);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, LerpFloat);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, LerpVector2);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new TweenerCore<Quaternion>(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, Quaternion.Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, LerpFloat);
        }
    }
}
