using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Edits the action rows of a filter's streets and its hand-strength expression; OK writes
    /// them back into the filter, Ctrl+Z / Ctrl+Y undo and redo.
    /// </summary>
    public partial class FilterEditorWindow : Window
    {
        private readonly UndoRedoManager _undoRedoManager = new UndoRedoManager();

        public FilterEditorWindow(Filter filter)
        {
            Filter = filter;
            Streets = filter.Streets.Select(x => new StreetFilterOptionsViewModel(x, _undoRedoManager)).ToList();
            HandStrength = new HandStrengthExpressionPanelViewModel(filter.HandStregth.Card ?? new HandStrengthCard(), _undoRedoManager);
            DataContext = this;
            InitializeComponent();
        }

        public Filter Filter { get; }

        public List<StreetFilterOptionsViewModel> Streets { get; }

        public HandStrengthExpressionPanelViewModel HandStrength { get; }

        public Array ActionTypes => Enum.GetValues(typeof(FilterActionTypes));

        private void OnOk(object sender, RoutedEventArgs e)
        {
            Streets.ForEach(x => x.GetModel());
            Filter.HandStregth.Card = HandStrength.GetModel(null) ?? new HandStrengthCard();
            DialogResult = true;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
                _undoRedoManager.Undo();
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
                _undoRedoManager.Redo();
        }
    }
}
