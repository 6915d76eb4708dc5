using System;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>The application resources the hand and note views look up (HandsResources.xaml).</summary>
    public static class HandsResources
    {
        /// <summary>On the application's thread; nothing without an application.</summary>
        public static void MergeIntoApplication()
        {
            Application.Current?.Dispatcher.Invoke(() => Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/ZenreVex;component/src/DataView/HandsResources.xaml")
            }));
        }
    }
}
