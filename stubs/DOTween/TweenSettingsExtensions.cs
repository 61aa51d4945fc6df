// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions): chained settings and sequence building.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? EaseCurves.Default : ease;
            return t;
        }

        /// <summary>
        /// loops: -1 endless; 0 plays once, as 1 does.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay > 0f ? delay : 0f;
            return t;
        }

        /// <summary>
        /// With false the tween stays alive (but still) after completing, until killed.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>
        /// Called once, after the last loop.
        /// </summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Adds the tween at the current end of the sequence.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.duration, t);
            return s;
        }

        /// <summary>
        /// Adds the tween at the given time of the sequence, beside what is there.
        /// </summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(atPosition > 0f ? atPosition : 0f, t);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.AddCallback(atPosition > 0f ? atPosition : 0f, callback);
            return s;
        }
    }
}
