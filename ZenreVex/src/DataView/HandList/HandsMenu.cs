using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// A menu whose drop-down lists the source's hands as hand views (the hero in focus); each
    /// view is announced so the owner can act on it.
    /// </summary>
    public class HandsMenu : Menu
    {
        private readonly MenuItem root = new MenuItem { Header = "Hands" };

        public string Heroname { get; set; }

        public Func<IEnumerable<Hand>> GetSourceHands { get; set; }

        public event Action<HandView> HandViewAdded;

        public HandsMenu()
        {
            Items.Add(root);
            root.Items.Add(new MenuItem());
            root.SubmenuOpened += (s, e) =>
            {
                if (e.OriginalSource != root)
                    return;
                root.Items.Clear();
                foreach (Hand hand in GetSourceHands?.Invoke() ?? Enumerable.Empty<Hand>())
                {
                    var handView = new HandView(hand, Heroname);
                    root.Items.Add(handView);
                    HandViewAdded?.Invoke(handView);
                }
            };
        }

        public void CloseMenu()
        {
            root.IsSubmenuOpen = false;
        }
    }
}
