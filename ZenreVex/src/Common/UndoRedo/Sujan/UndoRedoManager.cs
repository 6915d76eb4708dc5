using System;
using System.Collections.Generic;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common.UndoRedo.Sujan
{
    /// <summary>
    /// Undo/redo history of one editor. An entry holds inverse actions; running one makes the
    /// edited object push its own inverse again, which this manager files on the opposite stack
    /// (so undo gives redo and back). Pushes made inside a transaction form one entry.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<Entry> undoEntries = new Stack<Entry>();
        private readonly Stack<Entry> redoEntries = new Stack<Entry>();

        // The entry that collects pushes: the open transaction's, or the one built while undoing
        // or redoing.
        private Entry collecting;
        private int transactionDepth;
        private bool isRunning;

        public bool HasUndoOperations => undoEntries.Count > 0;

        public bool HasRedoOperations => redoEntries.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name)
        {
            Action action = () => operation.Execute(target);
            if (collecting != null)
            {
                collecting.Actions.Add(action);
                return;
            }

            var entry = new Entry(name);
            entry.Actions.Add(action);
            undoEntries.Push(entry);
            redoEntries.Clear();
        }

        public void Push<T>(Action<T> action, T target, string name)
        {
            Push(new UndoRedoOperation<T>(action), target, name);
        }

        public void Undo()
        {
            // Not while a transaction is open or another step runs.
            if (HasUndoOperations && collecting == null)
            {
                Run(undoEntries.Pop(), redoEntries);
            }
        }

        public void Redo()
        {
            if (HasRedoOperations && collecting == null)
            {
                Run(redoEntries.Pop(), undoEntries);
            }
        }

        /// <summary>
        /// Opens the transaction; transactions nest, and the outermost one makes the entry.
        /// </summary>
        public void StartTransaction(UndoTransaction transaction)
        {
            transactionDepth++;
            if (collecting == null)
            {
                collecting = new Entry(transaction.Name);
            }
        }

        /// <summary>
        /// Closes the transaction; closing the outermost one files its pushes as one entry.
        /// </summary>
        public void EndTransaction(UndoTransaction transaction)
        {
            if (transactionDepth == 0)
            {
                return;
            }

            transactionDepth--;
            if (transactionDepth == 0 && !isRunning)
            {
                Entry entry = collecting;
                collecting = null;
                if (entry.Actions.Count > 0)
                {
                    undoEntries.Push(entry);
                    redoEntries.Clear();
                }
            }
        }

        // Runs the entry's actions last-pushed first; what they push becomes one entry on target.
        private void Run(Entry entry, Stack<Entry> target)
        {
            collecting = new Entry(entry.Name);
            isRunning = true;
            try
            {
                for (int i = entry.Actions.Count - 1; i >= 0; i--)
                {
                    entry.Actions[i]();
                }
            }
            finally
            {
                if (collecting.Actions.Count > 0)
                {
                    target.Push(collecting);
                }

                collecting = null;
                transactionDepth = 0;
                isRunning = false;
            }
        }

        private class Entry
        {
            public readonly string Name;
            public readonly List<Action> Actions = new List<Action>();

            public Entry(string name)
            {
                Name = name;
            }
        }
    }
}
