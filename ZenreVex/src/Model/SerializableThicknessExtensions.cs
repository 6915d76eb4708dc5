using System.Windows;

namespace ZenreVex.Model
{
    public static class SerializableThicknessExtensions
    {
        /// <summary>
        /// Inverse of ToThickness; all four sides are copied in the same order.
        /// </summary>
        public static SerializableThickness ToSerializableThickness(this Thickness thickness) =>
            new SerializableThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
    }
}
