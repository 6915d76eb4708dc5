/*
 * Bindable view model for a named border that wraps the border's options in a
 * BorderOptionsViewModel. SetModel builds that wrapper from the model, and the BorderOptions
 * setter subscribes to it, so any later option change saves the whole entity. GetModel copies the
 * name and the wrapper's rebuilt options back into the given model.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
	public class TemplatedBorderViewModel : ViewModelBase<TemplatedBorder>, IHasEditableMode
	{

		private string name;
		private BorderOptionsViewModel borderOptions;
		private bool isInEditMode;
		private ICommand enableEditModeCommand;

		#region ViewModelBase
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(TemplatedBorder model)
		{
			Name = model.Name;
			// Going through the property setter rather than the field is what attaches the save
			// handler to the new options.
			BorderOptions = new BorderOptionsViewModel(model.BorderOptions);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TemplatedBorder GetModel(TemplatedBorder model)
		{
			model.Name = Name;
			// Requires BorderOptions to be set, as SetModel does.
			model.BorderOptions = BorderOptions.GetModel();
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

		public BorderOptionsViewModel BorderOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return borderOptions;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				borderOptions = value;
				// A null value throws here because the handler is attached through the property.
				BorderOptions.PropertyChanged += BorderOptions_PropertyChanged;
				RaisePropertyChanged("BorderOptions");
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
				enableEditModeCommand = value;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableEditMode()
		{
			IsInEditMode = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BorderOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			GetModel().SaveEntity();
		}
	}
}
