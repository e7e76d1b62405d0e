// Stand-in for Unity's player loop: MonoBehaviour with its life cycle, coroutines and Invoke, and the one
// call a host makes to run a frame. Not the engine; only what the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Runs to the first yield at once; the rest runs from the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            if (co.Step()) Engine.coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        internal void Call(string method) => Engine.Safe(() =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;

        // One step; false once the routine ends, fails or its object is gone.
        internal bool Step()
        {
            bool more = false;
            if (owner) Engine.Safe(() => more = routine.MoveNext());
            if (!more) return false;
            resumeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            frame = Engine.frameCount;
            return true;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frameCount;

        // The object and those below it that are active themselves.
        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().Where(c => c.gameObject.activeSelf).SelectMany(c => Tree(c.gameObject)));

        internal static IEnumerable<GameObject> Active() => roots.ToList().Where(g => g.activeSelf).SelectMany(Tree);

        // Awake for each behaviour that is now active in the hierarchy for the first time.
        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in Tree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
        }

        // Exceptions are logged and the game goes on, as in Unity.
        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString()); }
        }

        // The left mouse button goes down on the next frame.
        public static void Click() => Input.mouseDown = true;

        // Runs one frame: Start, Update, then the coroutines and Invokes that are due.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            var behaviours = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Call("Start"); }
            foreach (var b in behaviours.Where(b => b && b.gameObject.activeInHierarchy)) b.Call("Update");
            Time.time += seconds;
            frameCount++;
            foreach (var co in coroutines.ToList())
                if (co.frame < frameCount && Time.time >= co.resumeAt && !co.Step()) coroutines.Remove(co);
            foreach (var due in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(due);
                if (due.owner) due.owner.Call(due.method);
            }
            Input.mouseDown = false;
        }

        // Empties the world for a new scene built from scratch.
        public static void Reset()
        {
            foreach (var g in roots.ToList()) Object.Destroy(g);
            coroutines.Clear();
            invokes.Clear();
            Time.time = 0;
        }
    }
}
