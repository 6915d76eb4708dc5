using System.Windows;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
	/// <summary>
	/// A node that attaches its popups (on hover or click) to the element built for it.
	/// </summary>
	public interface IAssignPopupHelper
	{
		void AssignPopup(FrameworkElement element);
	}
}
