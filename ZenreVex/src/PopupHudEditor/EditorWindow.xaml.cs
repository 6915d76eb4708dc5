/*
 * Code-behind for the popup HUD editor window. It loads its XAML layout, keeps references to named
 * elements, and wires up the button, splitter and key handlers. Keyboard shortcuts go to commands
 * on the EditorViewModel held in DataContext: first undo and redo, then clipboard and clear on the
 * focused stats table, then item deletion on the root popup's page. Two splitter thumbs resize the
 * filters tree and properties panels while they are dragged, never below MinPanelWidth. When a
 * drag ends, the final width is written to ConfigPopupHudEditor.I and saved.
 */
using Common;
using ZenreVex.Common;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{

    public class EditorWindow : MaterialGglDesign.MaterialWindow, IComponentConnector
    {
        /// <summary>
        /// Lower bound in device-independent units that the drag handlers apply to both Width and
        /// MaxWidth of the two side panels.
        /// </summary>
        const double MinPanelWidth = 325;
        internal EditorWindow EditorViewRoot;
        internal Button PreviewButton;
        internal Button SaveButton;
        internal Grid LayoutRoot;
        internal RowDefinition FirstRow;
        internal System.Windows.Shapes.Rectangle FirstRowBackgroundRect;
        internal Grid newTableButton;
        internal Popup newTablePopup;
        internal CollapsableHeaderedPanel FiltersTreeView;
        internal CollapsableHeaderedPanel PropertiesView;
        /// <summary>
        /// Set once the layout has loaded, so a second InitializeComponent call does nothing; the
        /// default branch of Connect also sets it.
        /// </summary>
        private bool _contentLoaded;
        public EditorWindow()
        {
            this.InitializeComponent();
            // KeyDown is attached after the layout has loaded; the handler reads DataContext,
            // which must then hold an EditorViewModel.
            this.KeyDown += this.OnKeyDown;
        }
        [DebuggerNonUserCode, CompilerGenerated, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/ZenreVex;component/popuphudeditor/editorwindow.xaml", UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocator);
            }
        }
        [DebuggerNonUserCode, CompilerGenerated, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            // Binds the instance method with the given name on this window to a delegate of the
            // given type, so the name must match a method of this class.
            return Delegate.CreateDelegate(delegateType, this, handler);
        }
        [CompilerGenerated, DebuggerNonUserCode, MethodImpl(MethodImplOptions.NoInlining), GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Ids that store a reference fill the internal fields above, while ids 8, 11 and 13
            // only subscribe handlers to the element passed in.
            switch (connectionId)
            {
                case 1:
                    this.EditorViewRoot = (EditorWindow)target;
                    return;
                case 2:
                    this.PreviewButton = (Button)target;
                    return;
                case 3:
                    this.SaveButton = (Button)target;
                    return;
                case 4:
                    this.LayoutRoot = (Grid)target;
                    return;
                case 5:
                    this.FirstRow = (RowDefinition)target;
                    return;
                case 6:
                    this.FirstRowBackgroundRect = (System.Windows.Shapes.Rectangle)target;
                    return;
                case 7:
                    this.newTableButton = (Grid)target;
                    return;
                case 8:
                    ((Button)target).Click += new RoutedEventHandler(this.OnNewTableButtonClick);
                    return;
                case 9:
                    this.newTablePopup = (Popup)target;
                    return;
                case 10:
                    this.FiltersTreeView = (CollapsableHeaderedPanel)target;
                    return;
                case 11:
                    ((Thumb)target).DragDelta += new DragDeltaEventHandler(this.OnFiltersSplitterDragDelta);
                    ((Thumb)target).DragCompleted += new DragCompletedEventHandler(this.OnFiltersSplitterDragCompleted);
                    return;
                case 12:
                    this.PropertiesView = (CollapsableHeaderedPanel)target;
                    return;
                case 13:
                    ((Thumb)target).DragDelta += new DragDeltaEventHandler(this.OnPropertiesSplitterDragDelta);
                    ((Thumb)target).DragCompleted += new DragCompletedEventHandler(this.OnPropertiesSplitterDragCompleted);
                    return;
                default:
                    // Any id not listed above marks the content as loaded.
                    this._contentLoaded = true;
                    return;
            }
        }
        private void NoOpHandler(object sender, RoutedEventArgs e)
        {
        }
        private void OnNewTableButtonClick(object sender, RoutedEventArgs e)
        {
            // The click only opens the popup; nothing in this class closes it.
            this.newTablePopup.IsOpen = true;
        }
        private void OnKeyDown(object sender, RoutedEventArgs e)
        {
            // Keys typed into an ordinary TextBox are left to it, so undo, copy or delete act on
            // its text; a TextBox whose DataContext is a TextCellContentViewModel still reaches
            // the editor shortcuts below.
            if (e.OriginalSource is TextBox && !(e.OriginalSource.Cast<FrameworkElement>().DataContext is TextCellContentViewModel))
            {
                return;
            }

            EditorViewModel editorViewModel = base.DataContext as EditorViewModel;
            // The handler is attached only to KeyDown, so e is a KeyEventArgs here.
            KeyEventArgs keyEventArgs = e as KeyEventArgs;
            // Equality means Control must be the only modifier held, so Ctrl+Shift+Z does not
            // undo.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (keyEventArgs.Key)
                {
                    case Key.Z:
                        if (editorViewModel.UndoCommand.CanExecute(null))
                        {
                            editorViewModel.UndoCommand.Execute(null);
                        }

                        break;
                    case Key.Y:
                        if (editorViewModel.RedoCommand.CanExecute(null))
                        {
                            editorViewModel.RedoCommand.Execute(null);
                        }

                        break;
                }
            }

            // The null-conditional chain yields null when no popup, page or focused table is
            // selected, and that skips the clipboard block.
            StatsTableViewModel statsTableViewModel = editorViewModel.SelectedPopup?.SelectedStatPage?.FocusedStatsTable;
            if (statsTableViewModel != null)
            {
                // Only the first matching branch runs, and each command runs only when its
                // CanExecute allows it.
                if (Keyboard.Modifiers == ModifierKeys.Control && keyEventArgs.Key == Key.C && editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
                {
                    editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control && keyEventArgs.Key == Key.X && editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
                {
                    editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control && keyEventArgs.Key == Key.V && editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
                {
                    editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
                }
                else if (keyEventArgs.Key == Key.Delete && editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
                {
                    // Delete clears the focused table whatever modifiers are held, and the same
                    // key press then also reaches the deletion step below.
                    editorViewModel.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
                }
            }

            // Delete runs DeleleSelectedItemsCommand on RootPopup's selected page whether or not a
            // table is focused, so one press can both clear cells and delete selected items;
            // CanExecute is not checked here.
            if (keyEventArgs.Key == Key.Delete)
            {
                (editorViewModel.RootPopup)?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
            }
        }

        private void OnPropertiesSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Subtracting the change makes a leftward drag widen the panel. Example: MaxWidth 400
            // and Width 350 with a change of -30 give MaxWidth 430 and Width 380, while a change
            // of +100 gives MaxWidth 325 and Width 325.
            this.PropertiesView.MaxWidth = Math.Max(MinPanelWidth, (this.PropertiesView.MaxWidth - e.HorizontalChange));
            // A NaN Width means the panel is auto-sized; in that case only MaxWidth moves.
            if (!double.IsNaN(this.PropertiesView.Width))
            {
                this.PropertiesView.Width = Math.Max(MinPanelWidth, Math.Min(this.PropertiesView.MaxWidth, this.PropertiesView.Width - e.HorizontalChange));
            }
        }
        private void OnFiltersSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Adding the change makes a rightward drag widen the filters tree. Example: MaxWidth
            // 500 and Width 400 with a change of +50 give MaxWidth 550 and Width 450.
            this.FiltersTreeView.MaxWidth = Math.Max(MinPanelWidth, (this.FiltersTreeView.MaxWidth + e.HorizontalChange));
            if (!double.IsNaN(this.FiltersTreeView.Width))
            {
                this.FiltersTreeView.Width = Math.Max(MinPanelWidth, Math.Min(this.FiltersTreeView.MaxWidth, this.FiltersTreeView.Width + e.HorizontalChange));
            }
        }
        private void OnPropertiesSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The width is stored once per drag rather than on every delta; an auto-sized panel
            // stores NaN here.
            ConfigPopupHudEditor.I.PropertiesPanelWidth = this.PropertiesView.Width;
            ConfigPopupHudEditor.I.Save();
        }
        private void OnFiltersSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Same persistence for the filters tree width, followed by Save.
            ConfigPopupHudEditor.I.FiltersTreeWidth = this.FiltersTreeView.Width;
            ConfigPopupHudEditor.I.Save();
        }
    }

}
