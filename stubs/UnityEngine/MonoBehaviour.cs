// Stand-in for the Unity engine (the host, not rebuilt): MonoBehaviour messages, called by name
// as Unity does (private methods included), and coroutines on the stand-in's simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        private bool _awoken;
        private bool _live;
        private bool _started;
        private List<Coroutine> _coroutines = new List<Coroutine>();

        internal bool IsLive { get { return _live; } }

        /// <summary>
        /// Adds and steps the routine even on an inactive GameObject, unlike Unity, which refuses
        /// to start a coroutine there and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            _coroutines.Clear();
        }

        internal override void SetLive(bool live)
        {
            if (live == _live)
                return;
            _live = live;
            if (live)
            {
                if (!_awoken)
                {
                    _awoken = true;
                    Call("Awake", null);
                }
                if (_live)
                    Call("OnEnable", null);
            }
            else
            {
                // Deactivating the object stops its coroutines.
                _coroutines.Clear();
                Call("OnDisable", null);
            }
        }

        internal override Component CopyFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CopyFor(owner);
            copy._awoken = copy._live = copy._started = false;
            copy._coroutines = new List<Coroutine>();
            return copy;
        }

        internal void Destroyed()
        {
            if (_awoken)
                Call("OnDestroy", null);
        }

        internal void RunStart()
        {
            if (_live && !_started)
            {
                _started = true;
                Call("Start", null);
            }
        }

        internal void RunCoroutines()
        {
            foreach (var coroutine in _coroutines.ToArray())
            {
                if (_live && _coroutines.Contains(coroutine) && coroutine.IsDue)
                    Step(coroutine);
            }
        }

        private void Step(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                _coroutines.Remove(coroutine);
                return;
            }
            // Any yield other than WaitForSeconds, including a nested Coroutine, resumes on a
            // later frame here, unlike Unity, which waits for a yielded Coroutine to finish.
            var wait = coroutine.Routine.Current as WaitForSeconds;
            coroutine.Yielded(wait != null ? wait.Seconds : 0f);
        }

        /// <summary>
        /// Calls the named method of this behaviour or its base classes; returns false when there
        /// is none. An exception is logged, as the engine does, and the caller goes on.
        /// </summary>
        internal bool Call(string methodName, object value)
        {
            var method = FindMethod(GetType(), methodName);
            if (method == null)
                return false;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            var key = type.FullName + "." + methodName;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method))
                return method;
            for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
                        method = candidate;
                }
            }
            _methods[key] = method;
            return method;
        }
    }

    public sealed class Coroutine
    {
        private float _resumeTime;
        private int _yieldFrame;

        internal Coroutine(IEnumerator routine)
        {
            Routine = routine;
        }

        internal IEnumerator Routine { get; private set; }

        /// <summary>
        /// A yield resumes on a later frame, once its wait has passed.
        /// </summary>
        internal bool IsDue
        {
            get { return Engine.FrameCount > _yieldFrame && Engine.Time >= _resumeTime; }
        }

        internal void Yielded(float seconds)
        {
            _yieldFrame = Engine.FrameCount;
            _resumeTime = Engine.Time + seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; private set; }
    }
}
