/*
 * Maps model types to factory delegates that build view models, so an editor can be created for a
 * model without naming its concrete class. RegisterViewModel stores a delegate in the shared
 * static dictionary and GetViewModel looks it up and invokes it, so a type must be registered
 * before a model of that type is passed in.
 */
namespace ZenreVex.PopupHudEditor
{
    using global::Common;
    using Common.UndoRedo.Sujan;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    public class EditorFactory
    {
        public static Dictionary<Type, object> Data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterViewModel<T>(Func<T, UndoRedoManager, object, ViewModelBase> constructor)
        {
            // The wrapper casts the incoming object back to T, letting delegates for different T
            // share one stored signature.
            Data.AddOrSet(typeof(T), new Func<object, UndoRedoManager, object, ViewModelBase>((x, y, z) => constructor((T)x, y, z)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undoRedoManager, object parent)
        {
            // The key is the runtime type of model, not T, so a subclass instance needs its own
            // registration even when its base type is registered.
            return Data.GetValue(model.GetType()).Cast<Func<object, UndoRedoManager, object, ViewModelBase>>()(model, undoRedoManager, parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static EditorFactory()
        {
            Data = new Dictionary<Type, object>();
        }
    }
}
