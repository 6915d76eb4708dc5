using System;

namespace ZenreVex.Common
{
    /// <summary>Marks a room whose tables the program's own injected helper reads; its presence alone counts.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class OwnInjectionAttribute : Attribute
    {
    }
}
