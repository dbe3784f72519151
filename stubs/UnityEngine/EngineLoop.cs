// Stand-in only (no such class in the engine): runs the frames, messages and coroutines that the Unity
// engine would, for the player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        static float lastFrame;

        /// <summary>What OnGUI drew in the last frame.</summary>
        public static readonly List<string> GuiLabels = new List<string>();

        public static void Frame()
        {
            Time.unscaledDeltaTime = Time.realtimeSinceStartup - lastFrame;
            lastFrame += Time.unscaledDeltaTime;
            var running = Behaviours(true);
            foreach (var b in running.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (var b in running) Send(b, "Update");
            foreach (var b in Behaviours(false))
            {
                foreach (var routine in b.routines.ToArray()) if (!Step(routine)) b.routines.Remove(routine);
                foreach (var r in b.repeatings.Where(r => Time.realtimeSinceStartup >= r.next).ToArray())
                {
                    r.next += r.rate;
                    Send(b, r.method);
                }
            }
            GuiLabels.Clear();
            foreach (var b in Behaviours(true)) Send(b, "OnGUI");
        }

        public static void Pause(bool pauseStatus)
        {
            foreach (var b in Behaviours(false)) Send(b, "OnApplicationPause", pauseStatus);
        }

        /// <summary>Empties the scene and restarts the frame clock (for tests).</summary>
        public static void Reset()
        {
            Scene.Clear();
            GuiLabels.Clear();
            lastFrame = Time.realtimeSinceStartup;
            Time.unscaledDeltaTime = 0;
        }

        static MonoBehaviour[] Behaviours(bool enabledOnly) =>
            Scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>()
                .Where(b => b.enabled || !enabledOnly).ToArray();

        /// <summary>Calls a message by name, private ones too; an exception is logged and the program goes on.</summary>
        internal static object Send(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { return m?.Invoke(target, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
            return null;
        }

        internal static void Log(Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message); }

        /// <summary>Advances a coroutine to its next yield; a yielded IEnumerator runs until it has finished.
        /// False once it has ended.</summary>
        internal static bool Step(Stack<IEnumerator> routine)
        {
            try
            {
                while (routine.Count > 0)
                {
                    var e = routine.Peek();
                    if (e == null || !e.MoveNext()) routine.Pop();
                    else if (e.Current is IEnumerator inner) routine.Push(inner);
                    else return true;
                }
            }
            catch (Exception e) { Log(e); }
            return false;
        }
    }
}
