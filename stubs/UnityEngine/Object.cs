// Stand-in for Unity's object model: Object (with Unity's null semantics), GameObject, Component,
// Behaviour, MonoBehaviour and ScriptableObject. Lifecycle messages are found by name by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Object and its subclasses keep Unity's rule that a destroyed object compares equal to null
    /// and is false as a bool, but leave out several of Unity's checks and lifecycle calls.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o == null);

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, null, null, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Clone(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Engine.Clone(original, position, rotation, parent);

        public static T FindObjectOfType<T>() where T : Object => Engine.FindAll<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs in this stub, while Unity's CreateInstance also sends Awake
        /// and OnEnable to the new object.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isPrefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObjectRef = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public Transform transform { get; }

        /// <summary>
        /// Any int is kept in this stub, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted in this stub, while Unity throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return !destroyed && !t.gameObject.isPrefab;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string otherTag) => tag == otherTag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// DisallowMultipleComponent is not checked in this stub, so a second copy of such a
        /// component is added, while Unity refuses it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObjectRef = this;
            components.Add(component);
            Engine.Attach(component);
            return component;
        }

        public T GetComponent<T>() => Live<T>(this).FirstOrDefault();

        public T[] GetComponents<T>() => Live<T>(this).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(true).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    result.AddRange(Live<T>(t.gameObject));
                }
            }
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(Live<T>(go));
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }

        private static IEnumerable<T> Live<T>(GameObject go) => go.components.Where(c => !c.destroyed).OfType<T>();
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;

        public Transform transform => gameObjectRef.transform;

        public override string name
        {
            get => gameObjectRef.name;
            set => gameObjectRef.name = value;
        }

        public string tag
        {
            get => gameObjectRef.tag;
            set => gameObjectRef.tag = value;
        }

        public bool CompareTag(string otherTag) => gameObjectRef.CompareTag(otherTag);

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awakened;
        internal bool started;
        internal bool live;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute
    {
        public MultilineAttribute()
        {
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
