// Plain stand-in for the Unity engine (4.x API), not the engine: scene objects, components,
// the transform hierarchy and messages sent by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        public virtual string name { get => ownName; set => ownName = value; }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Takes effect at the end of the frame in which t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Engine.Destroy(obj, t);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            Engine.Added(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponentInChildren(Type type) =>
            transform.Subtree().Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);

        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Light light => GetComponent<Light>();
        public Collider collider => GetComponent<Collider>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

        public void SendMessage(string methodName) => Send(components, methodName, "SendMessage");

        public void BroadcastMessage(string methodName) =>
            Send(transform.Subtree().SelectMany(t => t.gameObject.components), methodName, "BroadcastMessage");

        static void Send(IEnumerable<Component> receivers, string methodName, string how)
        {
            bool received = false;
            foreach (var c in receivers.ToArray())
                received |= Engine.Call(c, methodName);
            // Unity reports a missing receiver for SendMessage and BroadcastMessage as an error;
            // this stub only writes the message through Debug.Log.
            if (!received) Debug.Log(how + " " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public Renderer renderer => gameObject.renderer;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public AudioSource audio => gameObject.audio;
        public Light light => gameObject.light;
        public Collider collider => gameObject.collider;
        public ParticleSystem particleSystem => gameObject.particleSystem;
        public ParticleEmitter particleEmitter => gameObject.particleEmitter;
    }

    public sealed class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// In this stub only a direct child with an equal name matches, whereas Unity's
        /// Transform.Find also follows a path such as "a/b" down through descendants.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        /// <summary>This transform, then its descendants, depth first.</summary>
        internal IEnumerable<Transform> Subtree() => children.SelectMany(c => c.Subtree()).Prepend(this);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }
}
