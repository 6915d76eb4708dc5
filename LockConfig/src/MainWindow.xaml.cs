using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;

namespace LockConfig
{
    /// <summary>
    /// Takes the LockConfigOptions fields, packs with LockConfigHelper off the UI thread and shows the counts.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Bound as the DataContext. The fields stay as typed text until BuildOptions parses them.
        /// </summary>
        private readonly LockConfigForm _form = new LockConfigForm();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _form;
            // Lists the PathsProvider folders of the four config types, one per line.
            SourceDirs.Text = string.Join(Environment.NewLine, PathsProvider.GetAbsoluteDir<Filter>(), PathsProvider.GetAbsoluteDir<ExpressionStat>(),
                PathsProvider.GetAbsoluteDir<HudProfile>(), PathsProvider.GetAbsoluteDir<PopupProfile>());
        }

        private async void Lock_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the finally block, so a second click cannot start
            // another run meanwhile. Clearing ResultText keeps an old result from showing after an
            // error.
            LockButton.IsEnabled = false;
            ResultText.Text = "";
            try
            {
                // Inputs are validated and the key is loaded before the prompt or any file work.
                // Any error ends in the catch as a message box.
                var options = _form.BuildOptions();
                LockConfigForm.SetPackKey(ConfigurationManager.AppSettings);
                string targetPath = LockConfigForm.GetTargetPath(options);
                // Declining returns through the finally block, which re-enables the button.
                if (Directory.Exists(targetPath) && MessageBox.Show(this, targetPath + " exists and is deleted first. Go on?", Title,
                        MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;

                // Packing runs on a pool thread so the window stays responsive. The await resumes
                // on the UI thread, where ResultText can be set.
                var result = await Task.Run(() => LockConfigHelper.LockConfig(options));

                ResultText.Text = $"Filters: {result.FiltersLocked}\nExpression stats: {result.ExpressionStatsLocked}\n" +
                    $"HUD profiles: {result.HudProfilesLocked}\nPopup profiles: {result.PopupProfilesLocked}\nOutput folder: {targetPath}";
            }
            catch (Exception ex)
            {
                // Only the message is shown; the stack trace is not kept.
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                LockButton.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// The window's fields as typed (no WPF types, so it runs anywhere) and their checks.
    /// </summary>
    public class LockConfigForm
    {
        public string PackId { get; set; }
        public string PackName { get; set; }
        public string MaxBb { get; set; }
        public string MaxBuyIn { get; set; }
        public bool HideHudsPopupsInEditor { get; set; }
        public bool HideDisplayOptionsInHudEditor { get; set; }
        public bool HideFiltersInEditor { get; set; }
        public bool HideAutoDescriptions { get; set; }
        public bool RemoveIfNotPurchased { get; set; }

        /// <summary>
        /// Throws ArgumentException with the message to show when a field is not valid.
        /// </summary>
        public LockConfigOptions BuildOptions()
        {
            // Fields are checked in initializer order, so the first invalid field from Pack id to
            // Max buy-in gives the message.
            return new LockConfigOptions
            {
                PackId = CheckName(PackId, "Pack id"),
                PackName = CheckName(PackName, "Pack name"),
                MaxBb = ParseNumber(MaxBb, "Max BB"),
                MaxBuyIn = ParseNumber(MaxBuyIn, "Max buy-in"),
                HideHudsPopupsInEditor = HideHudsPopupsInEditor,
                HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditor,
                HideFiltersInEditor = HideFiltersInEditor,
                HideAutoDescriptions = HideAutoDescriptions,
                RemoveIfNotPurchased = RemoveIfNotPurchased
            };
        }

        /// <summary>
        /// The folder LockConfigHelper deletes and writes.
        /// </summary>
        public static string GetTargetPath(LockConfigOptions options) => $"{Environment.CurrentDirectory}\\{options.PackName}[{options.PackId}]";

        /// <summary>
        /// The pack key is the vendor's secret: it comes from the appSettings "PackKey" and "PackIV" (Base64) of
        /// LockConfig.exe.config, which the user provides.
        /// </summary>
        public static void SetPackKey(NameValueCollection appSettings)
        {
            string key = appSettings["PackKey"], iv = appSettings["PackIV"];
            if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(iv))
                throw new InvalidOperationException("The pack key is missing: add the appSettings \"PackKey\" and \"PackIV\" (Base64) to LockConfig.exe.config.");

            // FromBase64String throws FormatException on text that is not Base64. The window's
            // catch shows that as a message.
            var keyBytes = Convert.FromBase64String(key);
            var ivBytes = Convert.FromBase64String(iv);
            // These are the AES-128, AES-192 and AES-256 key lengths. The IV must be one 16-byte
            // AES block.
            if (!new[] { 16, 24, 32 }.Contains(keyBytes.Length) || ivBytes.Length != 16)
                throw new InvalidOperationException("PackKey must be an AES key of 16, 24 or 32 bytes and PackIV 16 bytes.");

            // These are static assignments, so the key applies to every later pack operation in
            // the process.
            PacksProvider.Key = keyBytes;
            PacksProvider.IV = ivBytes;
        }

        private static string CheckName(string value, string field)
        {
            // The name becomes part of the output folder name. Blank names and characters invalid
            // in file names are rejected.
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException(field + " is empty.");
            if (value.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException(field + " has characters not allowed in a folder name.");
            return value;
        }

        private static double? ParseNumber(string text, string field)
        {
            // Blank input gives null, not zero.
            if (string.IsNullOrWhiteSpace(text))
                return null;
            // Parsing uses the invariant culture, so "1.5" parses the same under every system
            // locale. Thousands separators such as "1,5" are rejected.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                throw new ArgumentException(field + " is not a number (use '.' for decimals).");
            return value;
        }
    }
}
