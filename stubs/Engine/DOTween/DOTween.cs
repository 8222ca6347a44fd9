// Stand-in for DOTween's static DOTween class (package not available here): defaults, generic To, and
// kill/complete by target or id over the live tweens.
using System;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        static DOTween() => Engine.Resetting += () => { timeScale = 1f; defaultEaseType = Ease.OutQuad; defaultAutoKill = true; };

        internal static bool Matches(Tween t, object targetOrId) =>
            targetOrId != null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId) ||
                                   (targetOrId is string s && t.stringId == s) || (targetOrId is int i && t.intId == i));

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = TweenManager.All().Where(t => Matches(t, targetOrId)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var list = TweenManager.All().Where(t => Matches(t, targetOrId) && !t.isComplete).ToList();
            foreach (var t in list) t.Complete();
            return list.Count;
        }

        public static int Pause(object targetOrId)
        {
            var list = TweenManager.All().Where(t => Matches(t, targetOrId) && t.isPlaying).ToList();
            foreach (var t in list) t.Pause();
            return list.Count;
        }

        public static int Play(object targetOrId)
        {
            var list = TweenManager.All().Where(t => Matches(t, targetOrId) && !t.isPlaying && !t.isComplete).ToList();
            foreach (var t in list) t.Play();
            return list.Count;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, Tweens.LerpFloat, Tweens.DistFloat, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(() => getter(), v => setter(v), endValue, duration,
                (a, b, w) => (int)Math.Round(a + (b - a) * (double)w), (a, b) => Math.Abs(b - a), (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweens.Vector(() => getter(), v => setter(v), endValue, duration, null);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Tweens.Color(() => getter(), v => setter(v), endValue, duration, null);
    }
}
