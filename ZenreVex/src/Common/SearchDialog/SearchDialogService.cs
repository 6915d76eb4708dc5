/*
 * Opens a search-in-list dialog over the given items and returns the T that
 * DialogService.ShowDialog gives back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common.SearchDialog
{
	public class SearchDialogService<T> where T : class, ISearchableItem
	{
		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T ShowSearchDialog(string watermark, IEnumerable<T> itemsToSearch, Action<Window> applyStyleToWnd = null)
		{
			var searchDialog = new SearchInListDialogView().WithMargin(12d, 12d, 12d, 12d);

			var dlgService = new DialogService();
			// The view model takes the watermark, the items and a false flag. The optional style
			// callback goes to the dialog service with the view built above.
			var result = dlgService.ShowDialog<T>(new SearchInListDialogViewModel<T>(watermark, itemsToSearch, false), searchDialog, applyStyleToWnd);

			return result;
		}

		#endregion
	}
}
