// Stand-in for the Unity engine (UnityEngine): the player loop the host drives (scene start, frames, life-cycle calls, coroutines, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static event Action OnReset;   // other stand-in parts clear their own state here

        // While true, new objects and components wait for LoadScene before Awake/OnEnable.
        public static bool Loading { get; set; }

        public static void LoadScene()
        {
            Loading = false;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) Refresh(go);
        }

        public static T Asset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            obj.asset = true;
            if (go != null) { go.asset = true; Refresh(go); }
            return obj;
        }

        public static void Run(float seconds)
        {
            double end = Time.timeValue + seconds - 1e-6;
            while (Time.timeValue < end) Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && !mb.started) { mb.started = true; Call(mb, "Start"); }
            // Unlike Unity, there is no cap such as Time.maximumDeltaTime here, so a long frame
            // runs every fixed step still owed before Update.
            while (Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-6)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (var mb in behaviours.ToArray())
                        if (mb.enabledState && mb.started) Call(mb, "FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                finally { Time.inFixedStep = false; }
            }
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && mb.started) Call(mb, "Update");
            ResumeCoroutines();
            foreach (var mb in behaviours.ToArray())
                if (mb.enabledState && mb.started) Call(mb, "LateUpdate");
            var due = pendingDestroys.FindAll(d => d.due <= Time.time + 1e-6);
            pendingDestroys.RemoveAll(d => d.due <= Time.time + 1e-6);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) go.DestroyNow();
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear();
            Resources.Clear();
            Time.Clear();
            PlayerPrefs.FilePath = null;
            PlayerPrefs.DeleteAll();
            Input.mousePosition = Vector3.zero;
            Loading = false;
            Application.ClearLogHandlers();
            OnReset?.Invoke();
        }

        // Calls `method` on every enabled script of the object (OnMouseDown, OnTriggerEnter(Collider), ...).
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabledState)
                {
                    var m = Find(mb.GetType(), method, arg == null ? 0 : 1) ?? Find(mb.GetType(), method, 0);
                    if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.IsAsset) yield return go;
        }

        // ---- life cycle ----
        internal static void Refresh(Component c)
        {
            if (c is MonoBehaviour mb) Refresh(mb, mb.gameObject.activeInHierarchy);
        }

        internal static void Refresh(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb, active && go.activeInHierarchy);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static void Refresh(MonoBehaviour mb, bool active)
        {
            if (mb.destroyed || Loading) return;
            if (mb.gameObject.IsAsset) active = false;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                active = !mb.destroyed && mb.gameObject.activeInHierarchy;
            }
            bool enable = active && mb.enabledValue && !mb.destroyed;
            if (enable == mb.enabledState) return;
            mb.enabledState = enable;
            Call(mb, enable ? "OnEnable" : "OnDisable");
            if (!enable && !mb.gameObject.activeInHierarchy)
                mb.StopAllCoroutines();
        }

        internal static void Kill(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
            mb.StopAllCoroutines();
            if (mb.awoken) Call(mb, "OnDestroy");
            behaviours.Remove(mb);
            mb.destroyed = true;
        }

        // ---- calls by name ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length == parameters) { m = candidate; break; }
            return methods[key] = m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name, 0);
            if (m != null) Call(mb, m, null);
        }

        static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                // Only a Start that returns IEnumerator becomes a coroutine here, while Unity also
                // runs message methods such as OnCollisionEnter or OnTriggerEnter as coroutines
                // when they return IEnumerator.
                if (m.Invoke(mb, args) is IEnumerator routine && m.Name == "Start") mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---- coroutines ----
        static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.nested != null || co.running) continue;
                if (Time.frameCount < co.readyFrame || Time.timeValue + 1e-5 < co.readyTime) continue;
                if (co.waitFor is Coroutine other && !other.done) continue;
                if (co.waitFor is CustomYieldInstruction custom && KeepWaiting(custom, co)) continue;
                Advance(co);
            }
        }

        static bool KeepWaiting(CustomYieldInstruction custom, Coroutine co)
        {
            try { return custom.keepWaiting; }
            catch (Exception e) { Debug.LogException(e); co.Stop(); return true; }
        }

        // Runs the routine to its next yield, and on through anything already finished.
        internal static void Advance(Coroutine co)
        {
            co.running = true;
            try
            {
                while (!co.done)
                {
                    bool more;
                    try { more = co.routine.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e); more = false; }
                    if (co.done) return;
                    if (!more) { Finish(co); return; }
                    object yielded = co.routine.Current;
                    co.waitFor = yielded;
                    co.readyFrame = Time.frameCount + 1;
                    co.readyTime = 0;
                    if (yielded is WaitForSeconds w) co.readyTime = Time.timeValue + w.seconds;
                    else if (yielded is Coroutine other)
                    {
                        if (!other.done) { other.waiters.Add(co); return; }
                        continue;
                    }
                    else if (yielded is IEnumerator inner && !(yielded is CustomYieldInstruction))
                    {
                        var child = new Coroutine(co.owner, inner);
                        co.nested = child;
                        child.waiters.Add(co);
                        Advance(child);
                        if (!child.done) return;
                        co.nested = null;
                        continue;
                    }
                    // Any other yielded value, null included, resumes after Update on the next
                    // frame; Unity resumes WaitForFixedUpdate after the fixed step and
                    // WaitForEndOfFrame at the end of the frame instead.
                    return;
                }
            }
            finally { co.running = false; }
        }

        static void Finish(Coroutine co)
        {
            co.Stop();
            foreach (var waiter in co.waiters)
            {
                if (waiter.nested == co) waiter.nested = null;
                if (!waiter.running && !waiter.done) Advance(waiter);
            }
        }
    }
}
