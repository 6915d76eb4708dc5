using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using Border = System.Windows.Controls.Border;

namespace ZenreVex.Common
{
    public static class TreeViewExtensions
    {
        /// <summary>Size, colour (the default colour when none), weight and underline of the font.</summary>
        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions options)
        {
            options = options ?? FontOptions.Default;
            textBlock.FontSize = options.FontSize;
            textBlock.Foreground = (options.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            textBlock.FontWeight = options.IsBold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.TextDecorations = options.IsUnderlined ? TextDecorations.Underline : null;
            return textBlock;
        }

        /// <summary>Makes the run's foreground brush as opaque as given (1: unchanged).</summary>
        public static Run WithForegroundOpacity(this Run run, double opacity)
        {
            if (opacity < 1 && run.Foreground != null)
                run.Foreground = run.Foreground.ToString().ToBrush(opacity);
            return run;
        }

        /// <summary>The border's colour and edge width; none when there are no options.</summary>
        public static Border WithBorderOptions(this Border border, BorderOptions options)
        {
            if (options == null)
                return border;
            border.BorderBrush = (options.Color ?? "Transparent").ToBrush();
            border.BorderThickness = new Thickness(options.EdgeValue);
            return border;
        }

        /// <summary>The entity id of a filter group from the short id the statistics store.</summary>
        public static int GetFilterGroupLongId(this int shortId) => Workflow.Get<PreparedFiltersRepository>()?.GetFilterGroupId(shortId) ?? 0;

        private static readonly DependencyProperty CloseAfterNoteHandlerProperty = DependencyProperty.RegisterAttached(
            "CloseAfterNoteHandler", typeof(System.Action<PlayerNotes>), typeof(TreeViewExtensions), new PropertyMetadata(null));

        /// <summary>The window closes once notes are saved while it is open (a note was written from it).</summary>
        public static T ToCloseAfterNote<T>(this T window, bool value) where T : Window
        {
            if (!value)
            {
                window.ClearValue(CloseAfterNoteHandlerProperty);
                return window;
            }
            System.Action<PlayerNotes> handler = _ => DispatcherHelper.Invoke(() =>
            {
                if (window.GetValue(CloseAfterNoteHandlerProperty) != null && window.IsVisible)
                    window.Close();
            });
            // The event holds subscribers weakly: the window keeps the handler alive.
            window.SetValue(CloseAfterNoteHandlerProperty, handler);
            window.Closed += (s, e) => window.ClearValue(CloseAfterNoteHandlerProperty);
            Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Subscribe(handler);
            return window;
        }
    }
}
