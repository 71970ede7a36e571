// Stands in for DOTween's chained settings (DG.Tweening.TweenSettingsExtensions and TweenExtensions.Play).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This is what starts a tween here; in DOTween, new tweens start on their own and Play
        /// resumes paused ones.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            DOTween.Add(t);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }
}
