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

	}
}
