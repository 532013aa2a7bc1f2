// Stand-in for DOTween (DG.Tweening), the tween library: string, anchored position and fade tweens run on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease {
        Linear
    }

    /// <summary>
    /// Takes its start value once its delay is over, sets the value each frame and ends exactly on
    /// the end value. Only linear easing is made.
    /// </summary>
    public class Tweener {
        private readonly float         _duration;
        private readonly Action<bool>  _begin;
        private readonly Action<float> _apply;
        private float  _delay;
        private float  _elapsed;
        private bool   _relative;
        private bool   _begun;
        private Action _onComplete;

        internal Tweener(float duration, Action<bool> begin, Action<float> apply)
        {
            _duration = duration;
            _begin    = begin;
            _apply    = apply;
            DOTween.Add(this);
        }

        /// <summary>
        /// SetEase ignores its argument in this stub, so every tween runs linearly, while DOTween
        /// applies the chosen ease and, without SetEase, eases with OutQuad.
        /// </summary>
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tweener SetRelative(bool isRelative = true)
        {
            _relative = isRelative;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>
        /// PlayForward does nothing in this stub, where a tween runs once created; in DOTween it
        /// plays the tween forward.
        /// </summary>
        public Tweener PlayForward()
        {
            return this;
        }

        /// <summary>
        /// Returns true once the tween has ended.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            _elapsed += deltaTime;
            if (_elapsed < _delay) {
                return false;
            }
            if (!_begun) {
                _begun = true;
                _begin(_relative);
            }
            float progress = _duration > 0 ? Math.Min(1f, (_elapsed - _delay) / _duration) : 1f;
            _apply(progress);
            if (progress < 1f) {
                return false;
            }
            if (_onComplete != null) {
                _onComplete();
            }
            return true;
        }
    }

    public static class DOTween {
        private static readonly List<Tweener> _tweens = new List<Tweener>();
        private static GameObject _updater;

        private class Updater : MonoBehaviour {
            private void Update()
            {
                foreach (Tweener tween in _tweens.ToArray()) {
                    if (tween.Advance(Time.deltaTime)) {
                        _tweens.Remove(tween);
                    }
                }
            }
        }

        internal static void Add(Tweener tween)
        {
            if (_updater == null) {
                _tweens.Clear();
                _updater = new GameObject("[DOTween]");
                _updater.AddComponent<Updater>();
                UnityEngine.Object.DontDestroyOnLoad(_updater);
            }
            _tweens.Add(tween);
        }

        /// <summary>
        /// Goes character by character from the current string to endValue.
        /// </summary>
        public static Tweener To(Func<string> getter, Action<string> setter, string endValue, float duration)
        {
            string start = "";
            return new Tweener(duration, relative => start = getter(), progress =>
            {
                int shown = (int)(progress * endValue.Length);
                setter(shown >= endValue.Length ? endValue : endValue.Substring(0, shown) + (start.Length > shown ? start.Substring(shown) : ""));
            });
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            var from = new Vector2();
            Vector2 to = endValue;
            return new Tweener(duration, relative =>
            {
                from = target.anchoredPosition;
                if (relative) {
                    to = new Vector2(from.x + endValue.x, from.y + endValue.y);
                }
            }, progress => target.anchoredPosition = progress >= 1f ? to : new Vector2(from.x + (to.x - from.x) * progress, from.y + (to.y - from.y) * progress));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(duration, relative => from = target.color.a, progress =>
            {
                Color color = target.color;
                color.a = progress >= 1f ? endValue : from + (endValue - from) * progress;
                target.color = color;
            });
        }
    }
}
