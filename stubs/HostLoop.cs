// Not a Unity API: the host's frame loop of this engine stand-in, for the example and the tests.
// Each frame is a fixed 1/30 s: new behaviours' Start, then Update, then the coroutines and timed
// Destroys that are due.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class HostLoop
    {
        public const float FrameTime = 1 / 30f;
        internal static int _frame;
        internal static bool _mouseDown, _mouseUp;
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float due, int frame)> _routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
        static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();

        // Back to an empty scene at time 0.
        public static void Reset()
        {
            _behaviours.Clear();
            _routines.Clear();
            _destroys.Clear();
            // Saved settings are wiped too, unlike Unity, where PlayerPrefs outlive the scene and
            // the session.
            PlayerPrefs._ints.Clear();
            _frame = 0;
            _mouseDown = _mouseUp = false;
        }

        public static void Step()
        {
            _frame++;
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (!behaviour._started && Live(behaviour))
                {
                    behaviour._started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour._started && Live(behaviour)) behaviour.Call("Update");
            }
            foreach (var routine in _routines.ToArray())
            {
                if (routine.frame < _frame && Due(routine.due))
                {
                    _routines.Remove(routine);
                    Resume(routine.owner, routine.routine);
                }
            }
            foreach (var destroy in _destroys.ToArray())
            {
                if (Due(destroy.due))
                {
                    _destroys.Remove(destroy);
                    DestroyNow(destroy.obj);
                }
            }
            _mouseDown = _mouseUp = false;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        public static void Press()
        {
            _mouseDown = true;
        }

        public static void Release()
        {
            _mouseUp = true;
        }

        static bool Live(MonoBehaviour behaviour) => !behaviour._destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        static bool Due(float time) => time <= Time.time + 0.001f;

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour._started = false;
            _behaviours.Add(behaviour);
            behaviour.Call("Awake");
        }

        // Runs to the first yield at once; null waits a frame, WaitForSeconds its time.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Resume(owner, routine);

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // Here only a destroyed owner ends a routine; Unity also stops a behaviour's
            // coroutines when its game object is deactivated.
            if (owner._destroyed || !routine.MoveNext()) return;
            float wait = routine.Current is WaitForSeconds seconds ? seconds._seconds : 0;
            _routines.Add((owner, routine, Time.time + wait, _frame));
        }

        internal static void Destroy(Object obj, float delay)
        {
            // A delay of zero or less destroys at once, mid-frame, unlike Unity, which defers
            // Destroy until after the current Update loop.
            if (delay > 0) _destroys.Add((obj, Time.time + delay));
            else DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.Attach(null);
                foreach (Component component in gameObject._components.ToArray()) DestroyNow(component);
                foreach (Transform child in gameObject.transform._children.ToArray()) DestroyNow(child.gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject._components.Remove(component);
                if (component is MonoBehaviour behaviour && !behaviour._destroyed)
                {
                    behaviour._destroyed = true;
                    _behaviours.Remove(behaviour);
                    behaviour.Call("OnDestroy");
                }
            }
        }
    }
}
