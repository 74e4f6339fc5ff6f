// Stand-in for DOTween written for this project: a small tween engine stepped on scaled time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, where DOTween's Ease has many more.
    /// </summary>
    public enum Ease { Linear, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static DOTweenUpdater updater;

        /// <summary>
        /// Both arguments are ignored in this stub, where DOTween uses them to set recycling and
        /// safe mode.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode)
        {
            EnsureUpdater();
        }

        internal static Tweener Add(Tweener tween)
        {
            EnsureUpdater();
            tweens.Add(tween);
            return tween;
        }

        static void EnsureUpdater()
        {
            if (updater != null)
                return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<DOTweenUpdater>();
        }

        // Steps only the tweens alive when the frame began; tweens added by callbacks wait a frame.
        internal static void StepAll(float dt)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tweener tween = tweens[i];
                if (tween.alive && !tween.Step(dt))
                    tween.alive = false;
            }
            tweens.RemoveAll(t => !t.alive);
        }
    }

    // Hidden updater living on the "[DOTween]" object.
    internal class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.StepAll(Time.deltaTime);
        }
    }

    public class Tweener
    {
        const float Epsilon = 0.0001f;         // absorbs float drift in summed frame times
        internal bool alive = true;
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly System.Action capture;        // reads the start value
        readonly System.Action<float> apply;   // writes the value for an eased progress
        float delay;
        int loops = 1;                         // -1 means endless
        LoopType loopType = LoopType.Restart;
        Ease? ease;                            // null means the default out-quad curve
        TweenCallback onStart, onComplete;
        bool started;
        float elapsed;
        int loop;

        internal Tweener(UnityEngine.Object target, float duration, System.Action capture, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            this.apply = apply;
        }

        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetLoops(int loops) { return SetLoops(loops, LoopType.Restart); }
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            this.loopType = loopType;
            return this;
        }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnStart(TweenCallback callback) { onStart = callback; return this; }
        public Tweener OnComplete(TweenCallback callback) { onComplete = callback; return this; }

        // Returns false once the tween is finished or its target was destroyed.
        internal bool Step(float dt)
        {
            if (target == null)
                return false;
            if (!started)
            {
                delay -= dt;
                if (delay > Epsilon)
                    return true;
                dt = System.Math.Max(-delay, 0f);
                started = true;
                capture();
                if (onStart != null)
                    onStart();
                if (target == null)
                    return false;
            }
            float length = System.Math.Max(duration, 0.001f);
            elapsed += dt;
            while (elapsed + Epsilon >= length)
            {
                if (loops > 0 && loop + 1 >= loops)
                {
                    apply(Evaluate(1f));
                    if (onComplete != null)
                        onComplete();
                    return false;
                }
                elapsed = System.Math.Max(elapsed - length, 0f);
                loop++;
            }
            apply(Evaluate(elapsed / length));
            return true;
        }

        float Evaluate(float p)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                p = 1f - p;
            if (ease == Ease.Linear)
                return p;
            if (ease == Ease.OutBack)
            {
                const float s = 1.70158f;
                p -= 1f;
                return p * p * ((s + 1f) * p + s) + 1f;
            }
            return 1f - (1f - p) * (1f - p);
        }
    }
}
