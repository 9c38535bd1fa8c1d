// Stand-in for the Unity engine's object model and frame loop (UnityEngine): objects, components, behaviours,
// coroutines, and the host's part (Engine) that loads a scene and runs its frames. Not Unity: only what the game calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Destroys at once, detaching components and destroying children; Unity delays destruction
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                foreach (Component c in gameObject.components) c.destroyed = true;
                foreach (Transform child in gameObject.transform.children.ToList()) Destroy(child.gameObject);
            }
        }

        // Copies the object with its children and components; references inside the copy point at the copy's own parts.
        public static GameObject Instantiate(GameObject original)
        {
            // A clone runs Awake at the next Frame here; Unity runs it during Instantiate when the
            // clone is active.
            var copies = new Dictionary<Object, Object>();
            Copy(original, copies);
            foreach (Object copy in copies.Values)
            {
                for (System.Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out Object mapped))
                            field.SetValue(copy, mapped);
                if (copy is GameObject gameObject)
                {
                    gameObject.components = gameObject.components.ConvertAll(c => (Component)copies[c]);
                    Engine.objects.Add(gameObject);
                }
                if (copy is Transform transform)
                    transform.children = transform.children.ConvertAll(c => (Transform)copies[c]);
            }
            GameObject root = (GameObject)copies[original];
            root.transform.parent = null;
            root.name = original.name + "(Clone)";
            return root;
        }

        static void Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            copies[original] = (Object)original.MemberwiseClone();
            foreach (Component c in original.components) copies[c] = (Object)c.MemberwiseClone();
            foreach (Transform child in original.transform.children) Copy(child.gameObject, copies);
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; in Unity, activating an object runs Awake and OnEnable at once,
        /// while here Awake waits for the next Frame.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Unity runs Awake on a component added to an active object during AddComponent; here it
        /// waits for the next Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children too; Unity's form without arguments skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine at once to its first yield; the frame loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Step();
            if (!coroutine.done) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Matches routines by their type's name; Unity's string form stops only coroutines started
        /// with StartCoroutine(string), an overload this stub lacks.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.routine.GetType().Name.StartsWith("<" + methodName + ">")) c.done = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;

        internal bool Ready => routine.Current switch
        {
            WaitForSeconds wait => Time.time >= wait.until,
            Coroutine other => other.done,
            _ => true
        };

        internal void Step() => done = !routine.MoveNext();
    }

    public class WaitForSeconds
    {
        internal float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A root object has no parent here, so this throws; Unity returns the root's index in the
        /// scene.
        /// </summary>
        public int GetSiblingIndex() => parent.children.IndexOf(this);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    // The host's part: loads a scene, runs Awake, Start, Update and the coroutines frame by frame.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        public static void LoadScene(System.Action build)
        {
            foreach (GameObject o in objects.ToList()) Object.Destroy(o);
            coroutines.Clear();
            build();
            Frame();
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<Coroutine> running = coroutines.ToList();
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in behaviours) Call(b, "Update");
            foreach (Coroutine c in running) if (!c.done && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        public static void Wait(float seconds)
        {
            for (int frames = (int)System.Math.Round(seconds * Application.targetFrameRate); frames > 0; frames--) Frame();
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
