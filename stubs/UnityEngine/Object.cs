// Stand-in for the 3D game engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): objects, hierarchy, Find, Instantiate, Destroy, coroutines and messages by name.
// The engine itself cannot run here; Engine.cs drives the life cycle for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public Object() { }
        public Object(string name) { objectName = name; }

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsGone { get { return destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsGone, bNull = (object)b == null || b.IsGone;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component)
                    ((Component)pair.Value).PointInside(map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Awaken(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            // Only GameObjects are queued here, so destroying a component or any other object does
            // nothing, unlike Unity, which removes it.
            if (obj is GameObject)
                Engine.destroyQueue.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        /// <summary>
        /// Any string can be set as the tag here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components) : base(name)
        {
            activeSelf = true;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy && !asset)
                Engine.Awaken(this);
            if (was && !activeInHierarchy)
                Engine.StopCoroutines(c => !c.owner.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// A message that no behaviour answers is silently ignored here, unlike Unity's
        /// SendMessage, which logs an error when it finds no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                behaviour.Call(methodName, value);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (name.StartsWith("/") && go.transform.parent != null))
                    continue;
                Transform found = go.transform;
                for (int i = 1; i < parts.Length && found != null; i++)
                    found = found.Find(parts[i]);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        // Copies this object and its children; map takes each original object and component to its copy.
        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            map[this] = copy;
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component part = component.Copy();
                part.gameObject = copy;
                copy.components.Add(part);
                map[component] = part;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal override bool IsGone { get { return gameObject == null; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component Copy() { return (Component)MemberwiseClone(); }

        // After a clone: references to parts of the original hierarchy point at the clone's own parts.
        internal void PointInside(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value is Object && map.ContainsKey((Object)value))
                        field.SetValue(this, map[(Object)value]);
                    else if (value is Object[] && field.FieldType.GetElementType().IsSubclassOf(typeof(Object)))
                    {
                        Array items = (Array)((Array)value).Clone();
                        for (int i = 0; i < items.Length; i++)
                            if (items.GetValue(i) is Object && map.ContainsKey((Object)items.GetValue(i)))
                                items.SetValue(map[(Object)items.GetValue(i)], i);
                        field.SetValue(this, items);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        MethodInfo Method(string methodName)
        {
            string key = GetType().FullName + "." + methodName;
            if (!methods.ContainsKey(key))
                methods[key] = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return methods[key];
        }

        // Calls a message method by name, as the engine does; an exception is logged and play goes on.
        internal object Call(string methodName, object value = null)
        {
            MethodInfo method = Method(methodName);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(GetType().Name + "." + methodName, e.InnerException);
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Run(new Coroutine(this, null, routine)); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Engine.Run(new Coroutine(this, methodName, (IEnumerator)Call(methodName, value)));
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly IEnumerator routine;

        internal Coroutine(MonoBehaviour owner, string methodName, IEnumerator routine)
        {
            this.owner = owner;
            this.methodName = methodName;
            this.routine = routine;
        }
    }

    public class HideInInspector : Attribute { }
}
