using System.Collections.Generic;
using System.Windows;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView
{
    /// <summary>A window listing the given hands as hand views.</summary>
    public class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            Title = "Hands";
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = HandListView.Create(hands);
        }
    }
}
