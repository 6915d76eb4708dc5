using System;

namespace Common.Annotations
{
    /// <summary>The marked element is never null (a hint for code analysis, as JetBrains.Annotations' NotNull).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
