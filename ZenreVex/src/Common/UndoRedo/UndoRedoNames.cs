// The undo library is one set of types that the files reach under two namespaces
// (ZenreVex.Common.UndoRedo.Sujan and .Zenmenia), handing managers across them; these names
// make both resolve to the same types.
global using UndoRedoManager = ZenreVex.Common.UndoRedo.Sujan.UndoRedoManager;
global using UndoTransaction = ZenreVex.Common.UndoRedo.Sujan.UndoTransaction;
global using UndoRedoTestIgnoreAttribute = ZenreVex.Common.UndoRedo.Sujan.UndoRedoTestIgnoreAttribute;
global using CompareIgnoreAttribute = ZenreVex.Common.UndoRedo.Sujan.CompareIgnoreAttribute;
