using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>Looks up and closes the application's open windows.</summary>
    public static class AppWindowsHelper
    {
        /// <summary>
        /// Returns an empty sequence when there is no Application. The predicate runs eagerly, once
        /// per window.
        /// </summary>
        public static IEnumerable<Window> FindWindows(Func<Window, bool> predicate)
        {
            // A copy: closing windows changes Application.Windows.
            return Application.Current == null
                ? Enumerable.Empty<Window>()
                : Application.Current.Windows.OfType<Window>().Where(predicate).ToList();
        }

        /// <summary>
        /// Returns null when no window matches.
        /// </summary>
        public static Window FindWindow(Func<Window, bool> predicate) => FindWindows(predicate).FirstOrDefault();

        /// <summary>
        /// Closing inside the loop works because FindWindows returns a copied list.
        /// </summary>
        public static void CloseWindows(Func<Window, bool> predicate)
        {
            foreach (Window window in FindWindows(predicate))
                window.Close();
        }
    }
}
