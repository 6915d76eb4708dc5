/*
 * Links an element slot to a 2D vector, printed as "X,Y".
 */
using System.Windows;

namespace ZenreVex.Common
{
	public class MovingVector
	{
		public ElementSlot Slot;
		public Vector Vector;

		public override string ToString()
		{
			// The slot is left out of the text.
			return $"{this.Vector.X},{this.Vector.Y}";
		}
	}
}
