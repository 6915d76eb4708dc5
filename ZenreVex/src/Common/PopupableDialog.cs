/*
 * Provides a templated control whose template shows collapsed content and a popup with expanded
 * content. It exposes the content, vertical offset, highlight and expanded state as dependency
 * properties. Once the template is applied, a toggle button and a popup from that template drive
 * IsExpanded. The template is expected to supply parts named PART_Popup and PART_ToggleButton.
 */
using System.Windows;

namespace ZenreVex.Common
{
	public class PopupableDialog : System.Windows.Controls.Control
	{
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof (bool), typeof (PopupableDialog), new PropertyMetadata(false));
		public static readonly DependencyProperty ContractContentProperty = DependencyProperty.Register("ContractContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
		public static readonly DependencyProperty ExpandedContentProperty = DependencyProperty.Register("ExpandedContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
		/// <summary>
		/// The offset defaults to 4.0 when not set.
		/// </summary>
		public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof (double), typeof (PopupableDialog), new PropertyMetadata(4.0d));
		public static readonly DependencyProperty IsHighLightedProperty = DependencyProperty.Register("IsHighLighted", typeof (bool), typeof (PopupableDialog), new PropertyMetadata(false));

		/// <summary>
		/// Looked up anew on each access; the as cast yields null before the template is applied or
		/// when the named part is missing or of another type.
		/// </summary>
		private System.Windows.Controls.Primitives.Popup Popup
		{
			get { return GetTemplateChild("PART_Popup") as System.Windows.Controls.Primitives.Popup; }
		}

		private System.Windows.Controls.Primitives.ToggleButton ToggleButton
		{
			get { return GetTemplateChild("PART_ToggleButton") as System.Windows.Controls.Primitives.ToggleButton; }
		}

		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}
		public object ContractContent
		{
			get { return GetValue(ContractContentProperty); }
			set { SetValue(ContractContentProperty, value); }
		}
		public object ExpandedContent
		{
			get { return GetValue(ExpandedContentProperty); }
			set { SetValue(ExpandedContentProperty, value); }
		}
		public double VerticalOffset
		{
			get { return (double)GetValue(VerticalOffsetProperty); }
			set { SetValue(VerticalOffsetProperty, value); }
		}
		public bool IsHighLighted
		{
			get { return (bool)GetValue(IsHighLightedProperty); }
			set { SetValue(IsHighLightedProperty, value); }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// When the popup closes, IsExpanded is set back to false, so the state follows the
			// popup even when the toggle button was not used.
			Popup.Closed += (sender, args) => IsExpanded = false;

			// Checking the toggle expands and unchecking collapses; these handlers only write
			// IsExpanded and never read it.
			ToggleButton.Checked += (o, args) => IsExpanded = true;
			ToggleButton.Unchecked += (o, args) => IsExpanded = false;
		}


    }
}
