using System;

namespace ZenreVex.Common
{
    /// <summary>Marks a room as supported; its presence alone counts.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SupportedAttribute : Attribute
    {
    }
}
