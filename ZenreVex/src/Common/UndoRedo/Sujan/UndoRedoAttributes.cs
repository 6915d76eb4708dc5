using System;

namespace ZenreVex.Common.UndoRedo.Sujan
{
    /// <summary>
    /// Marks state that undo/redo checks leave out when they compare a view model before and after.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks state left out when two view models are compared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CompareIgnoreAttribute : Attribute
    {
    }
}
