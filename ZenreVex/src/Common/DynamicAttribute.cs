using System;

namespace ZenreVex.Common
{
    /// <summary>Marks a member that can change during a hand (after its start).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DynamicAttribute : Attribute
    {
    }
}
