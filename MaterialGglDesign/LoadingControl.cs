using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MaterialGglDesign
{
    /// <summary>
    /// Content whose data loads when it is first shown.
    /// </summary>
    public interface IRequireLoad
    {
        Task Load();
    }

    /// <summary>
    /// Shows "Loading..." until its IRequireLoad has loaded (once, when the control is first
    /// loaded), then its Content.
    /// </summary>
    public class LoadingControl : ContentControl
    {
        private readonly TextBlock loadingText = new TextBlock { Text = "Loading...", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private object loadedContent;
        private bool started;

        public LoadingControl()
        {
            Loaded += OnLoaded;
        }

        public IRequireLoad IRequireLoad { get; set; }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (started || IRequireLoad == null)
                return;
            started = true;
            loadedContent = Content;
            Content = loadingText;
            await IRequireLoad.Load();
            Content = loadedContent;
        }
    }
}
