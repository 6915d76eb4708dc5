using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// What a player has done so far in the hand being played, as the HUD's display options test it.
    /// Equal when every value is equal, so the HUD redraws a player only when something changed.
    /// </summary>
    public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
    {
        public NicknameRoom Player;
        public Streets CurrentStreet;
        public HashSet<int> HitedDisplayFiltersIds = new HashSet<int>();
        public bool IsFolded, IsHeroFolded, OpenRaisedPreflop, Called3betPreflop, CalledOpenRaisePreflop, Did3betPreflop, IsHeadsUpOnFlop;
        public double? EffStackOnFirstActionInBB, EffStackOnFirstActionInM, EffStackOnFirstActionAmongVpipedInBB, EffStackOnFirstActionAmongVpipedInM;
        public int PlayersLeftCount;

        public bool Equals(PlayerDynamicDisplayData o) =>
            o != null && Player.Equals(o.Player) && CurrentStreet == o.CurrentStreet && HitedDisplayFiltersIds.SetEquals(o.HitedDisplayFiltersIds)
            && IsFolded == o.IsFolded && IsHeroFolded == o.IsHeroFolded && OpenRaisedPreflop == o.OpenRaisedPreflop
            && Called3betPreflop == o.Called3betPreflop && CalledOpenRaisePreflop == o.CalledOpenRaisePreflop && Did3betPreflop == o.Did3betPreflop
            && IsHeadsUpOnFlop == o.IsHeadsUpOnFlop && EffStackOnFirstActionInBB == o.EffStackOnFirstActionInBB
            && EffStackOnFirstActionInM == o.EffStackOnFirstActionInM && EffStackOnFirstActionAmongVpipedInBB == o.EffStackOnFirstActionAmongVpipedInBB
            && EffStackOnFirstActionAmongVpipedInM == o.EffStackOnFirstActionAmongVpipedInM && PlayersLeftCount == o.PlayersLeftCount;

        public override bool Equals(object obj) => Equals(obj as PlayerDynamicDisplayData);

        public override int GetHashCode() => Player.GetHashCode() ^ (int)CurrentStreet ^ PlayersLeftCount;
    }
}
