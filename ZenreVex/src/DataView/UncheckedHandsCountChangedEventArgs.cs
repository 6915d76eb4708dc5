/*
 * Event data holding a player's alias key and their current unchecked hands count.
 */
using ZenreVex.Model;
using System;

namespace ZenreVex.DataView
{
    public class UncheckedHandsCountChangedEventArgs : EventArgs
    {
        public int UncheckedHandsCount;
        public PlayerAliasKey Player;
    }
}
