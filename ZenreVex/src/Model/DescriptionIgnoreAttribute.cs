using System;

namespace ZenreVex.Model
{
    /// <summary>Marks a member left out of the generated description.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DescriptionIgnoreAttribute : Attribute
    {
    }
}
