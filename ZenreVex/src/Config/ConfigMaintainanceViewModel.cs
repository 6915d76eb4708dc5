using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.Helpers.Database;

namespace ZenreVex.Config
{
	/// <summary>
	/// Holds the filter maintenance view model for binding.
	/// </summary>
	public class ConfigMaintainanceViewModel : global::Common.ObservableObject
	{
		private FiltersMaintainaceViewModel filtersMaintainance;
		public FiltersMaintainaceViewModel FiltersMaintainance
		{
			get { return filtersMaintainance; }
			set { filtersMaintainance = value; RaisePropertyChanged(nameof(FiltersMaintainance)); }
		}

		/// <summary>
		/// The database dialog; the chosen server and database are saved as the custom server, whose
		/// data the program loads at its next start.
		/// </summary>
		public ICommand ChooseDatabaseCommand { get; } = new RelayCommand(() =>
		{
			if (DatabaseLoader.ChooseCustomServer(Workflow.Get<IDatabaseDialogService>(), false))
				Workflow.Get<IMessageDialogService>().ShowOkDialog("Restart CalsaLia to load the chosen database.");
		});

	}
}
