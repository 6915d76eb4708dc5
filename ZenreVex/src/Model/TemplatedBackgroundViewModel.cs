/*
 * Two-way view model for a named background color: SetModel loads the model's name and color into
 * bindable properties and the color picker, and GetModel writes them back. Changing Background,
 * either directly or through a picked color, saves the entity at once, while Name changes are
 * stored only by a later GetModel. Each setter raises PropertyChanged so bound views refresh.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
	public class TemplatedBackgroundViewModel : ViewModelBase<TemplatedBackground>, IHasEditableMode
	{

		private string name;
		private string background;
		private bool isInEditMode;
		private ColorPickerViewModel backgroundPicker;
		private ICommand enableEditModeCommand;
		#region ViewModelBase

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(TemplatedBackground model)
		{
			Name = model.Name;
			// Assigning Background saves the entity whenever the value differs from the current
			// field, so even the first load of a non-null color saves.
			Background = model.Background;
			BackgroundPicker.SelectedColor = model.Background;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TemplatedBackground GetModel(TemplatedBackground model)
		{
			model.Background = Background;
			model.Name = Name;
			return model;
		}

		#endregion

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				name = value;
				RaisePropertyChanged("Name");
			}
		}

		public string Background
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return background;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Saving only on a real change skips the write when the same color is chosen
				// again, while the notification below is raised either way.
				if (background != value)
				{
					background = value;
					GetModel().SaveEntity();
				}
				RaisePropertyChanged("Background");
			}
		}

		public bool IsInEditMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isInEditMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isInEditMode = value;
				RaisePropertyChanged("IsInEditMode");
			}
		}

		public ColorPickerViewModel BackgroundPicker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return backgroundPicker;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				backgroundPicker = value;
				RaisePropertyChanged("BackgroundPicker");
			}
		}

		public ICommand EnableEditModeCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return enableEditModeCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting this raises no change notification, so assign it before bindings read
				// it.
				enableEditModeCommand = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Background_ColorSelected(string color)
		{
			Background = color;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableEditMode()
		{
			IsInEditMode = true;
		}
	}
}
