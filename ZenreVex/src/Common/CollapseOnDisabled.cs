#region Using Directives

using System.Windows;

#endregion //Using Directives

namespace ZenreVex.Common
{
	/// <summary>
	/// Attached property for UIElements to collapse when disabled
	/// </summary>
	public class CollapseOnDisabled
	{
		#region Public Static Fields

		/// <summary>
		/// Dependency property for Enable
		/// </summary>
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(CollapseOnDisabled), new PropertyMetadata(false, EnableChanged));

		#endregion //Public Static Fields


		#region Public Static Methods

		/// <summary>
		/// Gets the Enable property. This dependency property 
		/// indicates the UIElement should collapse when disabled
		/// </summary>
		/// <param name="obj">The Dependency object to get the property value from</param>
		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		/// <summary>
		/// Sets the Enable property. This dependency property 
		/// indicates the UIElement should collapse when disabled
		/// </summary>
		/// <param name="obj">The Dependency object to set the property value on</param>
		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		/// <summary>
		/// This method is invoked when the Enable property changes
		/// </summary>
		/// <param name="obj">The UIElement that got disabled</param>
		/// <param name="e">The value of the Dependency property before and after changing</param>
		private static void EnableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			// The target is expected to be a UIElement, since the element's IsEnabled and
			// Visibility are used below.
			var el = obj as UIElement;
			// Only a true value acts. The current state is applied at once because
			// IsEnabledChanged fires only on later changes. Setting false leaves the visibility as
			// it is.
			if ((bool)e.NewValue)
			{
				if (!el.IsEnabled)
					el.Visibility = Visibility.Collapsed;
				else
					el.Visibility = Visibility.Visible;

				// The handler captures el and keeps the same rule for later toggles: collapsed
				// while disabled, visible while enabled.
				el.IsEnabledChanged += delegate (object s, DependencyPropertyChangedEventArgs args) {
					if (!el.IsEnabled)
						el.Visibility = Visibility.Collapsed;
					else
						el.Visibility = Visibility.Visible;
				};
			}
		}

		#endregion //Public Static Methods
	}
}
