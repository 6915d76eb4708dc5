using System;
using System.Windows;

namespace ZenreVex
{
	/// <summary>
	/// A dialog's view model: it raises DialogSuccess once DialogResult holds the answer, or
	/// DialogCanceled.
	/// </summary>
	public interface IDialogViewModel<T>
	{
		event Action DialogSuccess;

		event Action DialogCanceled;

		T DialogResult { get; }
	}

	public partial class DialogService
	{
		/// <summary>
		/// Shows the view in a modal window and returns the view model's result, or default(T)
		/// when the dialog is cancelled or closed.
		/// </summary>
		public T ShowDialog<T>(IDialogViewModel<T> viewModel, FrameworkElement view, Action<Window> applyStyleToWnd)
		{
			if (view.DataContext == null)
			{
				view.DataContext = viewModel;
			}

			var wnd = new Window
			{
				Content = view,
				SizeToContent = SizeToContent.WidthAndHeight,
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
			applyStyleToWnd?.Invoke(wnd);

			viewModel.DialogSuccess += () =>
			{
				SetDialogResult(wnd, true);
				wnd.Close();
			};
			viewModel.DialogCanceled += () =>
			{
				SetDialogResult(wnd, false);
				wnd.Close();
			};

			wnd.ShowDialog();
			return GetDialogResult(wnd) == true ? viewModel.DialogResult : default(T);
		}
	}
}
