using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// The inverse of an edit, run on the edited object when the edit is undone.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T> action;

        public UndoRedoOperation(Action<T> action)
        {
            this.action = action;
        }

        public void Execute(T target)
        {
            action(target);
        }
    }
}
