using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: the pages of SettingsViewModel on the left, the selected one laid out
    /// from its view model's properties (check boxes, text boxes, buttons for commands, nested view
    /// models and the items of fixed lists in groups, changing collections in list boxes); Save
    /// saves every page.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private static SettingsWindow current;

        public SettingsWindow()
        {
            // DataContext is set first and ShowPage runs after InitializeComponent, since ShowPage
            // reads the view model and fills PageHost.
            DataContext = new SettingsViewModel();
            InitializeComponent();
            ShowPage();
        }

        /// <summary>
        /// One window at a time: a second call brings the open one to the front.
        /// </summary>
        public static void ShowWindow()
        {
            if (current == null)
            {
                current = new SettingsWindow();
                // Clearing the field on close lets the next call open a new window.
                current.Closed += (s, e) => current = null;
                current.Show();
            }

            // Also runs for a new window, so it gets focus right after Show.
            current.Activate();
        }

        private SettingsViewModel ViewModel => (SettingsViewModel)DataContext;

        private void OnSave(object sender, RoutedEventArgs e)
        {
            ViewModel.Save();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnPageSelected(object sender, SelectionChangedEventArgs e)
        {
            ShowPage();
        }

        private void ShowPage()
        {
            PageHost.Content = ViewModel.SelectedPage == null ? null : Build(ViewModel.SelectedPage.ViewModel, 0);
        }

        private static T Spaced<T>(T element) where T : FrameworkElement
        {
            element.Margin = new Thickness(0, 2, 0, 2);
            return element;
        }

        /// <summary>
        /// Splits camel case: "ShowHandsCount" becomes "Show Hands Count"; a run of capitals stays
        /// together.
        /// </summary>
        private static string Label(string name) => Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");

        private static UIElement Build(object viewModel, int depth)
        {
            var panel = new StackPanel { DataContext = viewModel };
            // Indexers and properties named Model, Parent or EventAggregator get no control.
            foreach (PropertyInfo property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(x => x.GetIndexParameters().Length == 0 && x.Name != "Model" && x.Name != "Parent" && x.Name != "EventAggregator"))
            {
                object value;
                // A getter that throws is logged and its property skipped, so the rest of the page
                // still builds.
                try
                {
                    value = property.GetValue(viewModel);
                }
                catch (TargetInvocationException e)
                {
                    ZenreVex.Common.LogSessions.Config?.LogExceptionUnique("in SettingsWindow, property " + property.Name, e.InnerException ?? e);
                    continue;
                }

                UIElement element = Build(property, value, depth);
                // A property of a type that can't be shown gives null and is left out.
                if (element != null)
                {
                    panel.Children.Add(element);
                }
            }

            return panel;
        }

        /// <summary>
        /// A view model in a group; a pair (from a list) shows its value under its key.
        /// </summary>
        private static UIElement Group(string header, object value, int depth)
        {
            Type type = value.GetType();
            // Dictionary items arrive as KeyValuePair; the key becomes the header in place of the
            // item's ToString.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            {
                header = type.GetProperty("Key").GetValue(value)?.ToString();
                value = type.GetProperty("Value").GetValue(value);
            }

            return Spaced(new GroupBox { Header = header, Content = Build(value, depth + 1) });
        }

        private static UIElement Build(PropertyInfo property, object value, int depth)
        {
            // A nullable property is shown as its underlying type, e.g. bool? as a check box.
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Read-only properties bind one way, so the control never writes back.
            var binding = new Binding(property.Name) { Mode = property.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay };
            FrameworkElement control;
            if (type == typeof(bool))
            {
                var checkBox = new CheckBox { Content = Label(property.Name), IsEnabled = property.CanWrite };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                return Spaced(checkBox);
            }

            if (typeof(ICommand).IsAssignableFrom(type))
            {
                // E.g. "SaveCommand" is labelled "Save".
                var button = new Button { Content = Label(property.Name.Replace("Command", "")), HorizontalAlignment = HorizontalAlignment.Left };
                button.SetBinding(ButtonBase.CommandProperty, binding);
                return Spaced(button);
            }

            if (type.IsEnum)
            {
                control = new ComboBox { ItemsSource = Enum.GetValues(type) };
                control.SetBinding(Selector.SelectedItemProperty, binding);
            }
            else if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
            {
                // A read-only value of a simple type gets no row.
                if (!property.CanWrite)
                {
                    return null;
                }

                control = new TextBox();
                control.SetBinding(TextBox.TextProperty, binding);
            }
            else if (value is IEnumerable items)
            {
                // For a dictionary the last type argument is the value type.
                Type itemType = type.IsGenericType ? type.GetGenericArguments().Last() : typeof(object);
                // Groups are built once from the items, so collections that raise change events go
                // to a list box instead, as do lists of simple items; depth 2 bounds the nesting.
                if (depth < 2 && !(items is INotifyCollectionChanged) && !itemType.IsPrimitive && itemType != typeof(string) && !itemType.IsEnum && itemType != typeof(object))
                {
                    var list = new StackPanel();
                    foreach (object item in items)
                    {
                        list.Children.Add(Group(item.ToString(), item, depth));
                    }

                    return Spaced(new GroupBox { Header = Label(property.Name), Content = list });
                }

                // MaxHeight keeps a long list from stretching the page.
                control = new ListBox { MaxHeight = 200 };
                control.SetBinding(ItemsControl.ItemsSourceProperty, binding);
            }
            else if (value != null && type.IsClass && depth < 2)
            {
                return Group(Label(property.Name), value, depth);
            }
            else
            {
                return null;
            }

            var row = Spaced(new DockPanel());
            var label = new TextBlock { Text = Label(property.Name), MinWidth = 220, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            row.Children.Add(control);
            return row;
        }
    }
}
