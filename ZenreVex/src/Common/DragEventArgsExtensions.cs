using System.Windows;

namespace ZenreVex.Common
{
    public static class DragEventArgsExtensions
    {
        /// <summary>The dragged object of type T: put directly or in a DragInfo; else null.</summary>
        public static T GetDragData<T>(this DragEventArgs e) where T : class
        {
            if (e.Data.GetData(typeof(DragInfo)) is DragInfo info)
                return info.GetData<T>();
            return e.Data.GetData(typeof(T)) as T;
        }
    }
}
