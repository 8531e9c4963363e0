using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the Unity editor would hold: the data files read into ScriptableObjects, and small
    /// helpers to put objects together and fill their serialized fields.
    /// </summary>
    public static class Assets
    {
        private static readonly JsonSerializerSettings Settings = new()
        {
            ContractResolver = new SerializedFieldsResolver(),
            Converters = { new StringEnumConverter(), new SpriteConverter() },
        };

        /// <summary>
        /// Reads a data file that ships beside its class, e.g. "Field/Figures/Data/FiguresRepository.json".
        /// </summary>
        public static T Load<T>(string path) where T : ScriptableObject, new()
        {
            var asset = ScriptableObject.CreateInstance<T>();
            JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, path)), asset, Settings);
            return asset;
        }

        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            // Components are added once the object hangs under its parent, so nothing under an
            // inactive parent wakes before its fields are set.
            var go = new GameObject(name, components.Where(t => typeof(Transform).IsAssignableFrom(t)).ToArray());
            go.transform.SetParent(parent, false);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                go.AddComponent(type);
            }

            return go;
        }

        public static GameObject MakeUI(string name, Transform parent, params Type[] components) =>
            Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

        /// <summary>
        /// Sets a serialized field (or the property behind one) as the inspector would.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo info = type.GetField(field, flags) ?? type.GetField($"<{field}>k__BackingField", flags);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// A sprite in a data file is the name of its art. Unity would load that art; a blank Sprite of that name stands for it.
        /// </summary>
        private class SpriteConverter : JsonConverter<Sprite>
        {
            public override Sprite ReadJson(JsonReader reader, Type objectType, Sprite existingValue, bool hasExistingValue, JsonSerializer serializer) =>
                reader.Value is string name ? new Sprite { name = name } : null;

            public override void WriteJson(JsonWriter writer, Sprite value, JsonSerializer serializer) => writer.WriteValue(value?.name);
        }

        /// <summary>
        /// Unity's view of a class: its public and [SerializeField] fields, a backing field named after its property.
        /// </summary>
        private class SerializedFieldsResolver : DefaultContractResolver
        {
            // An asset that is also a list of its entries is still read as an object.
            protected override JsonContract CreateContract(Type objectType) =>
                typeof(ScriptableObject).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.PropertyName = field.Name.StartsWith("<") ? field.Name[1..field.Name.IndexOf('>')] : field.Name;
                        property.Readable = property.Writable = true;
                        properties.Add(property);
                    }
                }

                return properties;
            }
        }
    }
}
