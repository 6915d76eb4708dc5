using System;

namespace ZenreVex.Common.UndoRedo.Sujan
{
    /// <summary>
    /// Groups the pushes made while it is open into one undo step. Opened by the (manager, name)
    /// constructor and closed by Dispose, or handed to StartTransaction/EndTransaction.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private UndoRedoManager manager;

        public UndoTransaction(string name)
        {
            Name = name;
        }

        public UndoTransaction(UndoRedoManager manager, string name) : this(name)
        {
            this.manager = manager;
            manager?.StartTransaction(this);
        }

        public string Name { get; }

        public void Dispose()
        {
            manager?.EndTransaction(this);
            manager = null;
        }
    }
}
