using Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
	/// <summary>
	/// Attached property that keeps track of the location where the context menu is opened relative to the UIElement that has the context menu
	/// </summary>
	public class ContextMenuLocationTracker
	{
		#region Public Static Fields

		/// <summary>
		/// Dependency property for Enable
		/// </summary>
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(ContextMenuLocationTracker), new PropertyMetadata(false, EnableChanged));
		/// <summary>
		/// Dependency property for OpenLocationPoint
		/// </summary>
		public static readonly DependencyProperty OpenLocationPointProperty =
			DependencyProperty.RegisterAttached("OpenLocationPoint", typeof(Point), typeof(ContextMenuLocationTracker), new PropertyMetadata(new Point()));

		#endregion //Public Static Fields

		#region Public Static Methods

		/// <summary>
		/// Gets the Enable property.
		/// </summary>
		/// <param name="obj">The Dependency object to get the property value from</param>
		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		/// <summary>
		/// Sets the Enable property.
		/// </summary>
		/// <param name="obj">The Dependency object to set the property value on</param>
		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		/// <summary>
		/// Gets the OpenLocationPoint property.
		/// </summary>
		/// <param name="obj">The Dependency object to get the property value from</param>
		public static Point GetOpenLocationPoint(DependencyObject obj)
		{
			// Returns the default point (0,0) until a tracked menu has opened at least once.
			return (Point)obj.GetValue(OpenLocationPointProperty);
		}

		/// <summary>
		/// Sets the OpenLocationPoint property.
		/// </summary>
		/// <param name="obj">The Dependency object to set the property value on</param>
		public static void SetOpenLocationPoint(DependencyObject obj, Point value)
		{
			obj.SetValue(OpenLocationPointProperty, value);
		}

		/// <summary>
		/// This method is invoked when the Enable property changes
		/// </summary>
		/// <param name="obj">The dependency object that got enabled/disabled</param>
		/// <param name="e">The value of the Dependency property before and after changing</param>
		private static void EnableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			// Only a ContextMenu is tracked. On any other object Enable is accepted but does
			// nothing.
			var contextMenu = obj as ContextMenu;
			if (contextMenu == null) return;
			if (!(e.NewValue is bool)) return;

			// The callback runs only when the value actually changes. So each subscription made on
			// true is matched by one removal when it goes back to false.
			if ((bool)e.NewValue)
			{
				contextMenu.Opened += ContextMenu_Opened;
			}
			else
			{
				contextMenu.Opened -= ContextMenu_Opened;
			}
		}

		/// <summary>
		/// This method is invoked when a tracked context menu is opened and tracks the location where the menu is opened in the 
		/// open location point
		/// </summary>
		/// <param name="sender">The context menu that is getting opened</param>
		/// <param name="e">The routed event data of the opening</param>
		private static void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			//ensure the source is the same
			if (sender != e.OriginalSource) return;
			// Opened is a routed event. Only the menu's own opening is recorded, not one routed
			// here from another element.
			var menu = e.OriginalSource as ContextMenu;
			if (menu == null) return;

			//now get the mouse position
			var point = Mouse.GetPosition(menu.PlacementTarget);
			// Inside a ScrollViewer the mouse position is relative to the visible viewport. The
			// scroll offsets are passed to Shift so the point refers to the scrolled content.
			if (menu.PlacementTarget is ScrollViewer)
			{
				var viewer = (ScrollViewer)menu.PlacementTarget;
				point = point.Shift(viewer.ContentHorizontalOffset, viewer.VerticalOffset);
			}
            
			// The point is stored on the menu, not on its placement target. Commands read it with
			// GetOpenLocationPoint(menu).
			SetOpenLocationPoint(menu, point);
		}

		#endregion //Public Static Methods
	}
}
