// Small working replacement of the maker's DI library (Peltalix.DI), written from its callers:
// a container of registrations that injects [Inject] fields and initializes each object once,
// when it is first resolved. A scene's container falls back to the project's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Peltalix.DI.Interfaces;
using UnityEngine;

namespace Peltalix.DI
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }

    public class DIContainer
    {
        private readonly DIContainer _parent;
        private readonly Dictionary<Type, Func<object>> _factories = new();
        private readonly Dictionary<Type, object> _instances = new();
        private readonly HashSet<object> _prepared = new(ReferenceEqualityComparer.Instance);

        public DIContainer(DIContainer parent = null)
        {
            _parent = parent;
        }

        public void Register<T>() => _factories[typeof(T)] = () => Activator.CreateInstance(typeof(T), true);

        public void Register<T>(T instance) => _factories[typeof(T)] = () => instance;

        public void RegisterSignal<T>() where T : new() => Register<T>();

        public T Resolve<T>() => (T)Resolve(typeof(T));

        private object Resolve(Type type)
        {
            if (type == typeof(DIContainer)) return this;
            if (!_factories.TryGetValue(type, out var factory)) return _parent?.Resolve(type);
            if (!_instances.TryGetValue(type, out var instance))
            {
                instance = _instances[type] = factory();
                Prepare(instance);
            }

            return instance;
        }

        /// <summary>
        /// Resolves every registration in the order it was made, as the host does once the installers ran.
        /// </summary>
        public void ResolveAll()
        {
            foreach (var type in _factories.Keys.ToArray()) Resolve(type);
        }

        private void Prepare(object instance)
        {
            if (instance == null || !_prepared.Add(instance)) return;
            InjectDependencies(instance);
            (instance as IInitializable)?.Initialize();
        }

        public void InjectDependencies(object target)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(InjectAttribute))) field.SetValue(target, Resolve(field.FieldType));
                }
            }
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) InjectDependencies(behaviour);
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DIContainer Container { get; set; }

        public abstract void Register();
    }
}
