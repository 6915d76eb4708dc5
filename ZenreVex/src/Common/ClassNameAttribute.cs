using System;

namespace ZenreVex.Common
{
    /// <summary>Window class of a room's table window.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClassNameAttribute : Attribute
    {
        public string Value { get; }

        public ClassNameAttribute(string value) => Value = value;
    }
}
