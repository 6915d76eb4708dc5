/*
 * Event arguments carrying a chosen vertical and horizontal alignment pair.
 */
using System;
using System.Windows;

namespace ZenreVex.Common
{
    public class AlignmentDialogChangedEventArgs : EventArgs
    {
        public VerticalAlignment VerticalAlignment;
        public HorizontalAlignment HorizontalAlignment;
    }
}
