/*
 * Chooses a row style by whether the bound action row view model holds any actions; rows with at
 * least one action get NonEmptyActionsStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.FilterEditor
{
	public class ActionRowStyleSelector : StyleSelector
	{
		public Style EmptyActionsStyle { get; set; }
		public Style NonEmptyActionsStyle { get; set; }

		public override Style SelectStyle(object item, DependencyObject container)
		{
			if (item.Cast<ActionRowViewModel>().Actions.Count != 0)
			{
				return NonEmptyActionsStyle;
			}
			return EmptyActionsStyle;
		}
	}
}
