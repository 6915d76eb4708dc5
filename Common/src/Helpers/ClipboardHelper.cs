using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace Common.Helpers
{
    public static class ClipboardHelper
    {
        /// <summary>
        /// Puts the text on the clipboard. Another program may hold the clipboard open for a moment
        /// (CLIPBRD_E_CANT_OPEN), so the copy is tried a few times before the error is passed on.
        /// </summary>
        public static void Copy(string text)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    Clipboard.SetDataObject(text ?? string.Empty, true);
                    return;
                }
                catch (COMException) when (attempt < 5)
                {
                    Thread.Sleep(50);
                }
            }
        }
    }
}
