using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common 
{
	/// <summary>
	///     Represents a text box, which turns into a standard text block after losing focus.
	/// </summary>
	public class EditableTextBlock : TextBlock
	{
		public static readonly DependencyProperty AllowEditProperty;

		public static readonly DependencyProperty MaxLengthProperty;

		/// <summary>
		/// Created on first entry into edit mode and reused later, so its handlers are attached
		/// only once.
		/// </summary>
		private EditableTextBlockAdorner m_edtbxAdorner;

		public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof (bool),
			typeof (EditableTextBlock), new UIPropertyMetadata(false, OnIsInEditModeChanged));

		/// <summary>
		/// The default no-op command is one instance shared by every EditableTextBlock.
		/// </summary>
		public static readonly DependencyProperty SwitchToEditModeCommandProperty = DependencyProperty.Register("SwitchToEditModeCommand",
			typeof (RelayCommand), typeof (EditableTextBlock),
			new PropertyMetadata(new RelayCommand(() => { })));

		static EditableTextBlock()
		{
			MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof (int),
				typeof (EditableTextBlock), new UIPropertyMetadata((0)));
			AllowEditProperty = DependencyProperty.Register("AllowEdit", typeof (bool),
				typeof (EditableTextBlock), new PropertyMetadata((true)));
		}

		private static void OnIsInEditModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				var etxtbl = obj as EditableTextBlock;
				if (etxtbl == null) return;

				// The adorner layer is only available once the element is loaded, so the change is
				// replayed from the Loaded event.
				if (!etxtbl.IsLoaded)
				{
					etxtbl.Loaded += (s, e1) => OnIsInEditModeChanged(obj, e);
				}
				else
				{
					AdornerLayer aly = AdornerLayer.GetAdornerLayer(etxtbl);

					if (etxtbl.IsInEditMode)
					{
						if (etxtbl.m_edtbxAdorner == null)
						{
							etxtbl.m_edtbxAdorner = new EditableTextBlockAdorner(etxtbl);
							etxtbl.m_edtbxAdorner.TextBoxKeyUp += (o1, TxtBoxKeyUpArgs) =>
							                                     {
								                                     // Escape and Return both leave edit mode, and so
								                                     // does losing focus.
								                                     if (TxtBoxKeyUpArgs.Key == Key.Escape ||
									                                     TxtBoxKeyUpArgs.Key == Key.Return)
									                                     etxtbl.IsInEditMode = false;
							                                     };
							etxtbl.m_edtbxAdorner.TextBoxLostFocus += (o1, TxtBoxLostFocus) => { etxtbl.IsInEditMode = false; };
						}
						aly.Add(etxtbl.m_edtbxAdorner);
					}
					else
					{
						// Removes every EditableTextBlockAdorner on this element, not only the
						// cached one.
						var adorners = aly.GetAdorners(etxtbl);
						if (adorners != null)
						{
							foreach (var adorner in adorners)
							{
								if (adorner is EditableTextBlockAdorner)
									aly.Remove(adorner);
							}
						}
						// Re-reads the bound source so the text block shows the source value after
						// editing.
						var exp = etxtbl.GetBindingExpression(TextProperty);
						if (exp != null)
							exp.UpdateTarget();
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so IsInEditMode keeps its new value even when
				// the adorner switch failed.
				Logger.Main.LogException("in Editable.TextBlock", ex);
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether the text box is in edit mode.
		/// </summary>
		public bool IsInEditMode
		{
			get { return (bool) GetValue(IsInEditModeProperty); }
			set { SetValue(IsInEditModeProperty, value); }
		}

		/// <summary>
		///     Gets or sets the SwitchToEditModeCommand property.
		/// </summary>
		public ICommand SwitchToEditModeCommand
		{
			get { return (ICommand) GetValue(SwitchToEditModeCommandProperty); }
			set { SetValue(SwitchToEditModeCommandProperty, value); }
		}

		/// <summary>
		///     Gets or sets the MaxLength property.  This dependency property
		///     indicates the maximum length of the corresponding text box.
		/// </summary>
		public int MaxLength
		{
			get { return (int) GetValue(MaxLengthProperty); }
			set { SetValue(MaxLengthProperty, value); }
		}

		/// <summary>
		///     Gets or sets the AllowEdit property.  This dependency property
		///     indicates whether the text displayed by the text block can be edited by the user.
		/// </summary>
		public bool AllowEdit
		{
			get { return (bool) GetValue(AllowEditProperty); }
			set { SetValue(AllowEditProperty, value); }
		}
		#region overrides

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			// A double click enters edit mode only when AllowEdit is true.
			if (e.MiddleButton == MouseButtonState.Pressed && AllowEdit) IsInEditMode = true;
			else if (e.ClickCount == 2)
				if (AllowEdit) IsInEditMode = true;
		}

		#endregion
	}
}
