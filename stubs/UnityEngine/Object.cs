// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with only the members that the project calls. EngineLoop sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>The active GameObjects, or the enabled components of the type on active objects, in creation order.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var active = EngineLoop.Scene.Where(go => go.activeInHierarchy);
            if (type == typeof(GameObject)) return active.ToArray();
            return active.SelectMany(go => go.components)
                .Where(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)).ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here, and each component is created anew from its
            // type, so field values are not carried over; Unity also clones components and copies
            // their serialized fields.
            var copy = Copy((GameObject)(Object)original);
            copy.name = original.name + "(Clone)";
            copy.transform.SetParent(parent);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject original)
        {
            var go = new GameObject(original.name);
            go.SetActive(original.activeSelf);
            foreach (var c in original.components) go.AddComponent(c.GetType());
            for (int i = 0; i < original.transform.childCount; i++)
                Copy(original.transform.GetChild(i).gameObject).transform.SetParent(go.transform);
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        /// <summary>An asset (inScene false) is loaded but is not part of the scene.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (inScene) EngineLoop.Scene.Add(this);
        }

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        /// <summary>
        /// The Transform is not in components, so asking for it gives null here, whereas Unity
        /// returns the transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            EngineLoop.Send(component, "Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal class Repeating { public string method; public float next, rate; }

        internal bool started;
        internal readonly List<Stack<IEnumerator>> routines = new List<Stack<IEnumerator>>();
        internal readonly List<Repeating> repeatings = new List<Repeating>();

        /// <summary>Runs the coroutine at once up to its first yield; EngineLoop resumes it.</summary>
        public void StartCoroutine(string methodName)
        {
            var routine = new Stack<IEnumerator>();
            routine.Push(EngineLoop.Send(this, methodName) as IEnumerator);
            if (EngineLoop.Step(routine)) routines.Add(routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The schedule runs on real time, while Unity's InvokeRepeating follows scaled game
            // time.
            repeatings.Add(new Repeating { method = methodName, next = Time.realtimeSinceStartup + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) { repeatings.RemoveAll(r => r.method == methodName); }
    }
}
