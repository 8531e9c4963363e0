// Replacement of the maker's Peltalix.Tools: an enum value names a class through LinkedType.
using System;
using System.Reflection;

namespace Peltalix.Tools
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LinkedTypeAttribute : Attribute
    {
        public Type Type { get; }

        public LinkedTypeAttribute(Type type)
        {
            Type = type;
        }
    }

    public static class EnumExtensions
    {
        public static Type GetLinkedType(this Enum value) =>
            value.GetType().GetField(value.ToString())?.GetCustomAttribute<LinkedTypeAttribute>()?.Type;
    }
}
