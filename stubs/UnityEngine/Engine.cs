// Stand-in for Unity's player loop: the scene's objects, lifecycle messages found by name, the frame loop with a
// fixed time step, coroutines, Invoke, Destroy and Instantiate. The host (example/) drives it through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unlike Unity, where deltaTime is measured from the real time between frames, this stub
        /// always returns the fixed Engine.Step of 0.02 seconds.
        /// </summary>
        public static float deltaTime => Engine.Step;

        public static int frameCount => Engine.Frame;
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waitingFor;
        internal bool atEndOfFrame;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Done => stopped || stack.Count == 0;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Engine.Now + time;
        }

        /// <summary>
        /// Engine.Now is game time, which advances by the fixed step on each RunFrame, so this
        /// waits on frames run rather than on the real clock that Unity's WaitForSecondsRealtime
        /// uses.
        /// </summary>
        public override bool keepWaiting => Engine.Now < until - 1e-4f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    internal static class Engine
    {
        internal const float Step = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        private static bool loading;
        private static bool inEndOfFrame;

        internal static float Now { get; private set; }

        internal static int Frame { get; private set; }

        /// <summary>Called at the end of every frame (Mirror's stand-in watches its SyncVars here).</summary>
        internal static event Action FrameEnded;

        /// <summary>Called when the host clears the scene.</summary>
        internal static event Action Resetting;

        internal static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToArray();

        /// <summary>Creates a prefab: an object outside the scene that only Instantiate brings in.</summary>
        internal static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>Builds a scene as Unity's loader does: fields are set before Awake, then Awake and OnEnable run for each object.</summary>
        internal static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                RefreshComponents(go);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            Resetting?.Invoke();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Now = 0f;
            Frame = 0;
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        internal static void Run(float seconds)
        {
            float until = Now + seconds - Step / 2f;
            do
            {
                RunFrame();
            }
            while (Now < until);
        }

        /// <summary>Runs one frame; the host's input (a UI event) is handled before the scripts' Update, as Unity's event system does.</summary>
        internal static void RunFrame(Action input = null)
        {
            Frame++;
            Now += Step;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            input?.Invoke();
            // This loop sends only Start, Update and LateUpdate; no FixedUpdate message is sent,
            // while Unity calls FixedUpdate on its fixed time step before Update.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started)
                {
                    Send(mb, "LateUpdate");
                }
            }
            FrameEnded?.Invoke();
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach ((Object target, float due) in destroyQueue.ToArray())
            {
                if (due <= Now + 1e-4f)
                {
                    destroyQueue.Remove((target, due));
                    DestroyNow(target);
                }
            }
            Input.EndFrame();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Attach(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            Refresh(component);
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            RefreshComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        private static void RefreshComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the component's state calls for.</summary>
        internal static void Refresh(Component component)
        {
            if (!(component is Behaviour behaviour) || loading || behaviour.destroyed)
            {
                return;
            }
            GameObject go = behaviour.gameObject;
            bool active = go.InScene && go.activeInHierarchy;
            if (active && !behaviour.awakened)
            {
                behaviour.awakened = true;
                Send(behaviour, "Awake");
            }
            bool shouldBeLive = active && behaviour.enabledFlag && !behaviour.destroyed;
            if (shouldBeLive && !behaviour.live)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!shouldBeLive && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable");
            }
            if (!active && behaviour is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
        }

        internal static void Send(Object target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so a Start (or other message) written as an
                // IEnumerator never runs its body here, whereas Unity runs such a Start as a
                // coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string message)
        {
            if (messageCache.TryGetValue((type, message), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            messageCache[(type, message)] = found;
            return found;
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.InScene && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (!c.destroyed && c is T match)
                        {
                            yield return match;
                        }
                    }
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner)
                {
                    c.stopped = true;
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Done || c.atEndOfFrame != endOfFrame)
                {
                    continue;
                }
                if (c.waitingFor == null || c.waitingFor())
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.Done);
        }

        private static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            c.atEndOfFrame = false;
            while (!c.Done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.stopped = true;
                    return;
                }
                if (c.stopped)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                int yieldFrame = Frame;
                switch (current)
                {
                    case null:
                        c.waitingFor = () => Frame > yieldFrame;
                        return;
                    case WaitForSeconds wait:
                        float until = Now + wait.seconds - 1e-4f;
                        c.waitingFor = () => Now >= until;
                        return;
                    case WaitForEndOfFrame _:
                        c.atEndOfFrame = true;
                        c.waitingFor = inEndOfFrame ? () => Frame > yieldFrame : (Func<bool>)(() => true);
                        return;
                    case Coroutine other:
                        if (!other.Done)
                        {
                            c.waitingFor = () => other.Done;
                            return;
                        }
                        continue;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.waitingFor = () => Frame > yieldFrame;
                        return;
                }
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Now + delay));

        private static void RunInvokes()
        {
            foreach (var invoke in invokes.ToArray())
            {
                if (invoke.due > Now + 1e-4f)
                {
                    continue;
                }
                invokes.Remove(invoke);
                if (!invoke.target.destroyed)
                {
                    Send(invoke.target, invoke.method);
                }
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed)
            {
                destroyQueue.Add((obj, Now + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.activeSelfFlag = false;
                RefreshHierarchy(go);
                DestroyHierarchy(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                if (b.awakened)
                {
                    Send(b, "OnDestroy");
                }
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            if (original is ScriptableObject so)
            {
                // No Awake or OnEnable is sent to the copied ScriptableObject, while Unity sends
                // both when a ScriptableObject instance is created by Instantiate.
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopySerializedFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopySerializedFields(from, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                loading = wasLoading;
            }
            RefreshHierarchy(clone);
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name)
            {
                layer = source.layer,
                tag = source.tag,
                activeSelfFlag = source.activeSelfFlag,
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = clone;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                clone.components.Add(copy);
                if (copy is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields, references inside the clone remapped.</summary>
        internal static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object mapped):
                    return mapped;
                case Array array when !(array.GetType().GetElementType().IsValueType):
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return copy;
                case Array valueArray:
                    return valueArray.Clone();
                default:
                    // Other reference values, such as a List<T> or a [Serializable] class
                    // instance, are shared with the original here, whereas Unity's Instantiate
                    // gives the clone its own copies.
                    return value;
            }
        }
    }
}
