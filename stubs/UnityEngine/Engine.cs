// Stand-in for the Unity player loop, which the real engine runs and the host program (example/)
// drives here: scenes registered by name, the frame with Start, Update, Invoke, coroutines and the
// end of frame, deferred Destroy and scene loads. Time and Debug are here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1f / 30f;
        /// <summary>The host's builders of the scenes, which Unity would load from scene files.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>Assets the host registers for Resources.Load, such as prefabs.</summary>
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static List<GameObject> roots = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Action> endOfFrame = new List<Action>();
        internal static string sceneToLoad;
        internal static int frame;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Destroys every object and forgets all state, as a new start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }
            roots.Clear();
            kept.Clear();
            toDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            endOfFrame.Clear();
            scenes.Clear();
            assets.Clear();
            sceneToLoad = null;
            frame = 0;
            Time.time = 0;
            Resources.cache.Clear();
            RenderTexture.active = null;
            GL.pixelMatrix = null;
            PlayerPrefs.Load();
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject root in roots.Where(r => !kept.Contains(r)).ToList())
            {
                DestroyNow(root);
            }
            scenes[name]();
        }

        /// <summary>
        /// Each frame here runs Start, Update, due Invokes, coroutines and end-of-frame work, but
        /// never FixedUpdate or LateUpdate. Unity calls LateUpdate every frame and FixedUpdate on
        /// its fixed timestep.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Time advances by a fixed frameTime on each Frame call, and Time.deltaTime returns
            // that same constant. In Unity both follow the time each frame actually took.
            Time.time += frameTime;
            List<MonoBehaviour> all = AllObjects(false).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in all.Where(m => !m.started))
            {
                if (Live(mb))
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in all.Where(m => m.started))
            {
                if (Live(mb))
                {
                    Call(mb, "Update");
                }
            }
            foreach (var invoke in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target)
                {
                    Call(invoke.target, invoke.method);
                }
            }
            Resume(false);
            Resume(true);
            List<Action> actions = endOfFrame.ToList();
            endOfFrame.Clear();
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (Object o in toDestroy.ToList())
            {
                if (o is GameObject go) DestroyNow(go); else DestroyComponent(o);
            }
            toDestroy.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Resume(bool endPhase)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && !c.owner)
                {
                    c.done = true;
                }
                if (c.done)
                {
                    coroutines.Remove(c);
                    continue;
                }
                bool ready = endPhase ? c.wait is WaitForEndOfFrame
                    : !(c.wait is WaitForEndOfFrame) && c.yieldFrame < frame && (c.wait is WaitForSeconds
                        ? Time.time + 0.0001f >= c.wakeTime
                        : c.wait is AsyncOperation op ? op.isDone : !(c.wait is Coroutine other) || other.done);
                if (ready)
                {
                    c.Step();
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            return includeInactive || go.activeInHierarchy ? WalkFrom(go, includeInactive) : Enumerable.Empty<GameObject>();
        }

        static IEnumerable<GameObject> WalkFrom(GameObject go, bool includeInactive)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    foreach (GameObject g in WalkFrom(child.gameObject, includeInactive))
                    {
                        yield return g;
                    }
                }
            }
        }

        /// <summary>Every object in the loaded scenes, depth first, with or without the inactive ones.</summary>
        internal static IEnumerable<GameObject> AllObjects(bool includeInactive) => roots.ToList().SelectMany(r => Walk(r, includeInactive));

        /// <summary>Every component of that type in the loaded scenes, inactive ones too.</summary>
        public static List<T> FindAll<T>() => AllObjects(true).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled)
                {
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>OnDisable, and the behaviour's coroutines stop.</summary>
        internal static void Disable(MonoBehaviour mb)
        {
            Call(mb, "OnDisable");
            coroutines.Where(c => c.owner == mb).ToList().ForEach(c => c.done = true);
        }

        /// <summary>
        /// This stub calls no OnDestroy on the behaviours it destroys, here or in DestroyComponent;
        /// only OnDisable runs, through Deactivate or Disable. Unity also calls OnDestroy on each
        /// behaviour that had awoken.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (GameObject g in Walk(go, true).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform); else roots.Remove(go);
        }

        static void DestroyComponent(Object o)
        {
            if (o is MonoBehaviour mb && !mb.destroyed && mb.awoken && Live(mb))
            {
                Disable(mb);
            }
            if (o is Component c && !ReferenceEquals(c.gameObject, null))
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Calls a method by name as Unity calls its messages: the most derived declaration first,
        /// private ones too. An exception is logged, as Unity does, and the frame goes on.
        /// </summary>
        internal static object Call(object target, string name, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal float wakeTime;
        internal bool done;

        /// <summary>Runs the routine to its next yield; a nested IEnumerator runs inside it.</summary>
        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                yieldFrame = Engine.frame;
                if (wait is WaitForSeconds w)
                {
                    wakeTime = Time.time + w.seconds;
                }
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub an AsyncOperation is always done, so a coroutine that yields one resumes on
        /// the next frame. In Unity, isDone turns true only once its operation has finished.
        /// </summary>
        public bool isDone = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.frameTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
    }
}
