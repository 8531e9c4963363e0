// Stand-in for Unity's UnityEngine.Object: names, Instantiate (a deep clone of a whole tree),
// deferred Destroy and DontDestroyOnLoad. A destroyed object equals null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public string name
        {
            get => this is Component component ? component.gameObject.name : _name;
            set
            {
                if (this is Component component) component.gameObject.name = value;
                else _name = value;
            }
        }

        internal bool IsDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Only the name is returned here; Unity's ToString adds the type in brackets, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        private static bool Alive(Object o) => o is not null && !o.IsDestroyed;

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);

        /// <summary>
        /// Active components of every loaded object, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.Alive.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().Where(c => c).ToArray();

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, true, position, rotation);

        private static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // A ScriptableObject or any other object that is neither GameObject nor Component
            // throws here, whereas Unity's Instantiate clones it too.
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map, true);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && from is not Transform)
                {
                    CopyFields(from, pair.Value, map);
                }
            }

            copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }

            copy.SelfActive = source.activeSelf;
            if (copy.activeInHierarchy) EngineLoop.Activate(copy);
            return original is GameObject ? copy as T : map[original] as T;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, bool isRoot)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { layer = source.layer };
            copy.SelfActive = !isRoot && source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            source.transform.CopyTo(copy.transform);
            CopyFields(source.transform, copy.transform, map);
            foreach (var component in source.Components)
            {
                if (component is Transform) continue;
                map[component] = copy.AttachNew(component.GetType());
            }

            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, false);
                childCopy.transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a serializable class stays null in the copy here; Unity's
                // serializer has no null for such fields and gives the clone a new default
                // instance.
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
                case string:
                    return value;
                case Array array when array.Rank == 1:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }

            Type type = value.GetType();
            if (type.IsValueType) return value;
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> SerializedCache = new();

        private static List<FieldInfo> SerializedFields(Type type)
        {
            if (SerializedCache.TryGetValue(type, out var cached)) return cached;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A readonly field marked SerializeField is copied here, whereas Unity never
                    // serializes readonly fields.
                    bool serialized = field.IsDefined(typeof(SerializeField)) || (field.IsPublic && !field.IsInitOnly);
                    if (serialized && !field.IsNotSerialized && CanSerialize(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }

            return SerializedCache[type] = fields;
        }

        private static bool CanSerialize(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && CanSerialize(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsSerializable && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type));
        }
    }
}
