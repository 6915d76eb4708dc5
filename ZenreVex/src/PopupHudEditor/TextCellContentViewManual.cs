/*
 * A WPF Border that shows one text cell either as a read-only TextBlock or as an editable
 * TextBoxNoMenu, rebuilding its child whenever the view model's IsInEditMode changes. The view
 * model is read lazily from DataContext and cached, and a DataContext swap unsubscribes the old
 * model, clears the child and rebuilds for the new one. Leaving edit mode copies the text box
 * contents into ViewModel.Text before the viewer is built. In the editor, arrow keys at the end of
 * the text, Return and Escape move focus to a focusable IKeyboardScope ancestor, so the LostFocus
 * handler can end editing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewManual : Border
    {
        /// <summary>
        /// Cached on first read of ViewModel and replaced directly when the DataContext changes to
        /// another view model.
        /// </summary>
        private TextCellContentViewModel viewModel;
        private StatsTableCellViewModel tableView;

        private TextCellContentViewModel ViewModel =>
            viewModel ?? (viewModel = DataContext as TextCellContentViewModel);

        /// <summary>
        /// Reads the DataContext of the visual grandparent and caches it, so it only resolves once
        /// this element sits in the visual tree.
        /// </summary>
        private StatsTableCellViewModel TableView =>
            tableView ?? (tableView = (VisualTreeHelper
                    .GetParent(VisualTreeHelper.GetParent(this) as FrameworkElement) as
                FrameworkElement)
                .DataContext as
                StatsTableCellViewModel);

        /// <summary>
        /// DataContext must already hold a TextCellContentViewModel here, because ViewModel is
        /// dereferenced without a check.
        /// </summary>
        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);

            Unloaded += TextCellContentViewRevised_Unloaded;
            Loaded += TextCellContentViewRevised_Loaded;
            // A transparent brush, unlike a null background, keeps the whole border hit-testable
            // even when there is no child.
            Background = Brushes.Transparent;

            if (ViewModel.IsInEditMode)
            {
                CreateTextEditor();
            }
            else
            {
                CreateTextViewer();
            }

            // Loaded subscribes again, but it removes the handler first, so only one subscription
            // remains.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            VerticalAlignment = ViewModel.VerticalAlignment;
            HorizontalAlignment = ViewModel.HorizontalAlignment;
        }

        private void BindToDataContext()
        {
            if (ViewModel.IsInEditMode)
            {
                CreateTextEditor();
            }
            else
            {
                CreateTextViewer();
            }

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only a change away from an existing view model is handled, so the first assignment
            // is covered by OnInitialized, and a swap to any other kind of object changes nothing.
            if (e.Property == FrameworkElement.DataContextProperty && e.NewValue != e.OldValue &&
                e.OldValue is TextCellContentViewModel)
            {
                if (e.NewValue is TextCellContentViewModel)
                {
                    (e.OldValue as TextCellContentViewModel).PropertyChanged -= ViewModel_PropertyChanged;
                    // Clearing the child first stops CreateTextViewer from copying the old text
                    // box's text into the new view model.
                    Child = null;
                    viewModel = e.NewValue as TextCellContentViewModel;
                    BindToDataContext();
                }
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HorizontalAlignment")
            {
                HorizontalAlignment = ViewModel.HorizontalAlignment;
            }
            else if (e.PropertyName == "VerticalAlignment")
            {
                VerticalAlignment = ViewModel.VerticalAlignment;
            }
            else if (e.PropertyName == "IsInEditMode")
            {
                ApplyIsInEditMode(ViewModel.IsInEditMode);
            }
        }

        /// <summary>
        /// Detaching here means the view model's event no longer calls back into this view after it
        /// leaves the tree.
        /// </summary>
        private void TextCellContentViewRevised_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void TextCellContentViewRevised_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription even if Loaded fires several
            // times.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            VerticalAlignment = ViewModel.VerticalAlignment;
            HorizontalAlignment = ViewModel.HorizontalAlignment;
        }

        private void ApplyIsInEditMode(bool isInEditMode)
        {
            if (isInEditMode)
            {
                CreateTextEditor();
            }
            else
            {
                CreateTextViewer();
            }
        }

        /// <summary>
        /// Each call builds a new text box, so the handlers below belong only to this instance.
        /// </summary>
        private void CreateTextEditor()
        {
            TextBoxNoMenu editor = CreateTextBox();
            Child = editor;
            editor.Loaded += Editor_Loaded;
            editor.LostFocus += Editor_LostFocus;
        }

        private void CreateTextViewer()
        {
            // This is where edited text is committed to the view model.
            if ((Child as TextBox) != null)
            {
                ViewModel.Text = (Child as TextBox).Text;
            }

            // An empty or whitespace-only text leaves no child, just the transparent border.
            if (string.IsNullOrWhiteSpace(ViewModel.Text))
            {
                Child = null;
            }
            else
            {
                TextBlock textBlock = new TextBlock();
                textBlock.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));
                // One-way binding is enough because edits return through the text box copy above.
                textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Mode = BindingMode.OneWay });
                Child = textBlock;
            }
        }

        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            tb.Focus();
            // A non-null buffer means typing started the edit, so the caret goes after the typed
            // text and the buffer is cleared so the next edit does not append it again.
            if (ViewModel.EditableCharBuf != null)
            {
                tb.CaretIndex = tb.Text.Length;
                ViewModel.EditableCharBuf = null;
            }
            else if (tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true) >= 0)
            {
                tb.CaretIndex = tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true);
            }
        }

        /// <summary>
        /// Unsubscribing stops a discarded text box from ending a later edit.
        /// </summary>
        private void Editor_LostFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.IsInEditMode = false;
            (sender as TextBox).LostFocus -= Editor_LostFocus;
        }

        private TextBoxNoMenu CreateTextBox()
        {
            // For example, Text "Total" with buffer "s" yields "Totals", and a null buffer adds
            // nothing.
            TextBoxNoMenu tb = new TextBoxNoMenu
            {
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Text = ViewModel.Text + ViewModel.EditableCharBuf,
                TextWrapping = TextWrapping.WrapWithOverflow
            };
            tb.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));
            tb.PreviewKeyDown += (s, e) =>
            {
                if (e.Key.IsArrow())
                {
                    // Arrows move the caret normally until it reaches the end of the text, and
                    // only then does focus leave the cell.
                    if (tb.CaretIndex != tb.Text.Length)
                    {
                        return;
                    }

                    UIElement element = tb.FindParentsWithDataContext<IKeyboardScope>()
                        .FirstOrDefault(x => x.Focusable); // find the first parent with Focusable == true.
                    if (element != null)
                    {
                        Keyboard.Focus(element);
                    }
                }
            };
            tb.KeyDown += (s, e) =>
            {
                // Ctrl+Return appends a newline at the end of the text, not at the caret.
                if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == Key.Return)
                {
                    tb.Text += "\n";
                    tb.CaretIndex = tb.Text.Length + 1;
                }
                else if (e.Key == Key.Return || e.Key == Key.Escape)
                {
                    // Escape behaves like Return: the edited text is still committed when the
                    // viewer is rebuilt.
                    UIElement element = tb.FindParentsWithDataContext<IKeyboardScope>()
                        .FirstOrDefault(x => x.Focusable); // find the first parent with Focusable == true.
                    if (element != null)
                    {
                        Keyboard.Focus(element);
                        return;
                    }

                    // With no focusable ancestor to take focus, edit mode is ended directly
                    // instead.
                    ViewModel.IsInEditMode = false;
                }
            };

            return tb;
        }
    }
}
