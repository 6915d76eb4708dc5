using System.Windows;
using ZenreVex.PopupHudEditor.ViewModels;

namespace ZenreVex.PopupHudEditor.Views
{
	public partial class DatabaseDialogWindow : Window
	{
		public DatabaseDialogWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A PasswordBox cannot be bound, so its text goes to the view model here.
		/// </summary>
		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			((DatabaseDialogViewModel)DataContext).Password = PasswordBox.Password;
		}
	}
}
