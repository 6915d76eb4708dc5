using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Applies to fields only, such as enum members, and once per field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AbbreviationAttribute : Attribute
    {
        public string Value { get; }

        public AbbreviationAttribute(string value) => Value = value;
    }
}
