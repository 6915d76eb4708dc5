using System;

namespace ZenreVex.Common
{
    /// <summary>Display name of an enum member.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public string Value { get; }

        public NameAttribute(string value) => Value = value;
    }
}
