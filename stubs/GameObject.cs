// Stand-in for Unity's GameObject: named objects holding components, parented under each other,
// shown and hidden with SetActive. Activation changes call OnEnable and stop coroutines as the engine does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject
    {
        public string name;
        private GameObject parent;
        private readonly List<GameObject> children = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
        public IEnumerable<Component> allComponents => components;
        public string path => parent == null ? name : parent.path + "/" + name;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Only OnEnable runs here; Unity would call Awake first, which this stub never calls.
            if (activeInHierarchy && component is MonoBehaviour behaviour) behaviour.Enable();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>The object itself first, then its children depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) ActiveChanged(activeInHierarchy);
        }

        internal void SetParent(GameObject newParent)
        {
            bool wasActive = activeInHierarchy;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (wasActive != activeInHierarchy) ActiveChanged(activeInHierarchy);
        }

        private void ActiveChanged(bool active)
        {
            // Deactivation here only clears coroutines; Unity also calls OnDisable on each
            // behaviour, which this stub never does.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                if (active) behaviour.Enable();
                else behaviour.Disable();
            foreach (GameObject child in children.Where(child => child.activeSelf).ToList()) child.ActiveChanged(active);
        }
    }
}
