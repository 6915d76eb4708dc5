/*
 * A hyperlink that, when clicked, opens one of two URLs, chosen by the current interface language
 * from ConfigLanguage. Each URL is a bindable dependency property, and nothing is opened when the
 * selected one is null.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

using ZenreVex.Config;

namespace ZenreVex.Common
{
    public class LocalizedHyperLinkControl : Hyperlink
    {
        #region Properties
        public static readonly DependencyProperty UrlRuProperty = DependencyProperty.Register(
            nameof(UrlRu),
            typeof(string),
            typeof(LocalizedHyperLinkControl),
            new PropertyMetadata(null)
        );

        public static readonly DependencyProperty UrlEnProperty = DependencyProperty.Register(
            nameof(UrlEn),
            typeof(string),
            typeof(LocalizedHyperLinkControl),
            new PropertyMetadata(null)
        );

        public string UrlRu
        {
            get => (string)GetValue(UrlRuProperty);
            set => SetValue(UrlRuProperty, value);
        }

        public string UrlEn
        {
            get => (string)GetValue(UrlEnProperty);
            set => SetValue(UrlEnProperty, value);
        }
        #endregion

        #region Members
        protected override void OnClick()
        {
            string url;

            // Any language other than Русский falls back to the English URL.
            if (ConfigLanguage.I.Language == Languages.Русский)
            {
                url = UrlRu;
            }
            else
            {
                url = UrlEn;
            }

            // A null URL for the active language makes the click a no-op. Otherwise Process.Start
            // hands the string to the operating system to open.
            if (url != null)
            {
                Process.Start(url);
            }
        }
        #endregion
    }
}
