// Stand-in for Unity's GameObject and Component: a transform, a list of components, active state
// and layer. Components added to an active object wake at once, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new();
        internal bool SelfActive = true;
        internal bool KeepOnLoad;

        public Transform transform { get; }

        /// <summary>
        /// Any int is taken here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public GameObject gameObject => this;

        public bool activeSelf => SelfActive;

        public bool activeInHierarchy => SelfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)AttachNew(transformType);
            EngineLoop.Register(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal Component AttachNew(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            }

            Component component = AttachNew(type);
            if (activeInHierarchy) EngineLoop.Wake(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);

        public T GetComponent<T>() => Components.Where(c => c).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => Components.Where(c => c).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, found, includeInactive);
            }
        }

        public void SetActive(bool value)
        {
            if (SelfActive == value) return;
            bool wasActive = activeInHierarchy;
            // OnDisable runs here while activeSelf still reads true; in Unity the object already
            // reads as inactive inside OnDisable.
            if (wasActive) EngineLoop.Deactivate(this);
            SelfActive = value;
            if (!wasActive && activeInHierarchy) EngineLoop.Activate(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }
}
