// Stand-in for the Unity engine's UnityEngine module: only the members this project calls, under Unity's
// names. It keeps objects, components and coroutines and sends the engine's messages by name; Engine is
// the stand-in's own driver, since Unity runs its frames itself. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// The first such component on an active object of a loaded scene.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects_.Where(o => o.activeInHierarchy).SelectMany(o => o.components_).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal SceneData scene_ = SceneManager.loading_ ?? SceneManager.scenes_.FirstOrDefault();
        internal bool destroyed_;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components_.Add(transform);
            Engine.objects_.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal SceneData Scene => transform.parent == null ? scene_ : transform.parent.gameObject.Scene;

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components_.Add(component);
            Engine.Fill(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components_.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components_).OfType<T>().FirstOrDefault();
        }

        private IEnumerable<GameObject> Tree()
        {
            return transform.children_.SelectMany(c => c.gameObject.Tree()).Prepend(this);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components_.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken_;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            T component = GetComponent<T>();
            return component != null || transform.parent == null ? component : transform.parent.GetComponentInParent<T>();
        }
    }

    /// <summary>
    /// Keeps the world position; moving a transform moves its children with it.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children_ = new List<Transform>();
        private Vector3 position_;

        public Transform parent { get; private set; }
        public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);

        public Vector3 position
        {
            get => position_;
            set
            {
                Vector3 offset = value - position_;
                position_ = value;
                foreach (Transform child in children_)
                {
                    child.position += offset;
                }
            }
        }

        public void SetParent(Transform newParent)
        {
            gameObject.scene_ = gameObject.Scene;
            parent?.children_.Remove(this);
            parent = newParent;
            newParent?.children_.Add(this);
        }

        public Transform Find(string n)
        {
            return children_.Find(c => c.gameObject.name == n);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started_;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner_ = this, routine_ = routine };
            if (Engine.Step(coroutine))
            {
                Engine.coroutines_.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner_;
        internal IEnumerator routine_;
        internal int frame_;
        internal double wakeAt_;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds_;

        public WaitForSeconds(float seconds)
        {
            seconds_ = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// No animation is played: the stand-in only takes the calls.
    /// </summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }

        public void StopPlayback()
        {
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The stand-in's own driver, for the host (the example, the tests): Unity has no public form of it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects_ = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
        private static double time_;
        private static int frame_;

        /// <summary>
        /// One frame: scene operations of earlier frames complete, then Start, FixedUpdate, Update,
        /// coroutines and LateUpdate, for enabled behaviours on active objects.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time_ += deltaTime;
            frame_++;
            SceneManager.Complete();
            foreach (MonoBehaviour behaviour in Running(false))
            {
                behaviour.started_ = true;
                Send(behaviour, "Start");
            }
            Call("FixedUpdate");
            Call("Update");
            foreach (Coroutine coroutine in coroutines_.ToArray())
            {
                if (coroutine.owner_.isActiveAndEnabled && frame_ > coroutine.frame_ && time_ >= coroutine.wakeAt_ && !Step(coroutine))
                {
                    coroutines_.Remove(coroutine);
                }
            }
            Call("LateUpdate");
        }

        /// <summary>
        /// Destroys every object and forgets scenes, coroutines and time: a clean world.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects_.ToArray())
            {
                Destroy(gameObject);
            }
            SceneManager.Reset();
            coroutines_.Clear();
            time_ = 0;
            frame_ = 0;
        }

        /// <summary>
        /// Sets a serialized field as the inspector does; a dotted path reaches into a serialized object.
        /// </summary>
        public static void Set(object target, string path, object value)
        {
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                target = Field(target, names[i]).GetValue(target);
            }
            Field(target, names[^1]).SetValue(target, value);
        }

        private static FieldInfo Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        internal static bool Step(Coroutine coroutine)
        {
            if (!coroutine.routine_.MoveNext())
            {
                return false;
            }
            coroutine.frame_ = frame_;
            coroutine.wakeAt_ = time_ + ((coroutine.routine_.Current as WaitForSeconds)?.seconds_ ?? 0);
            return true;
        }

        private static IEnumerable<MonoBehaviour> Running(bool started)
        {
            return objects_.ToArray().SelectMany(o => o.components_.ToArray()).OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled && b.started_ == started);
        }

        private static void Call(string message)
        {
            foreach (MonoBehaviour behaviour in Running(true))
            {
                Send(behaviour, message);
            }
        }

        /// <summary>
        /// Calls the message by name, private ones included, as Unity does.
        /// </summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        /// <summary>
        /// Awake for the components of an active object that have not had it, its children's too;
        /// while a scene is filled it waits until the fill is done.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (SceneManager.loading_ != null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components_.Where(c => !c.awoken_).ToArray())
            {
                component.awoken_ = true;
                Send(component, "Awake");
            }
            foreach (Transform child in gameObject.transform.children_.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Destroy(GameObject gameObject)
        {
            foreach (Component component in gameObject.components_.Where(c => c.awoken_))
            {
                Send(component, "OnDestroy");
            }
            gameObject.destroyed_ = true;
            objects_.Remove(gameObject);
            coroutines_.RemoveAll(c => c.owner_.gameObject == gameObject);
        }

        /// <summary>
        /// As Unity's serializer does: each null public or [SerializeField] field of a [Serializable] class
        /// gets a new instance, and the same is done inside such objects.
        /// </summary>
        internal static void Fill(object target)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type type = field.FieldType;
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
                {
                    object value = field.GetValue(target) ?? Activator.CreateInstance(type, true);
                    field.SetValue(target, value);
                    Fill(value);
                }
            }
        }
    }
}
