/*
 * Builds a display snapshot of one player in a hand. The player's preflop action flags are copied
 * as they are, and effective stacks are converted into big blinds and M. Table state is added too:
 * how many players remain and whether the hero has folded.
 */
namespace ZenreVex.Hud
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using Common;
  using global::Common;
  using DataModel;
  using ParseAndProcess;
  using Poker;

  public class PlayerDynamicDisplayDataHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFilters)
    {
      var res = new PlayerDynamicDisplayData()
      {
        Player = player.Nickname.ToNicknameRoom(hand.Room),
        CurrentStreet = hand.LastStreet,
      };

      // A null filter list becomes an empty set, so this property is never null after the call.
      res.HitedDisplayFiltersIds = hitedDisplayFilters != null ? hitedDisplayFilters.ToHashSet() : new HashSet<int>();

      res.IsFolded = player.IsFolded;
      res.OpenRaisedPreflop = player.OpenRaisedPreflop;
      res.Called3betPreflop = player.Called3betPreflop;
      res.CalledOpenRaisePreflop = player.CalledOpenRaisePreflop;
      res.Did3betPreflop = player.Did3betPreflop;
      res.IsHeadsUpOnFlop = player.WasHuOnFlop;
      // The ?. skips rounding when the division gives null, so the property stays null instead of
      // throwing.
      res.EffStackOnFirstActionInBB = (player.EffStackOnFirstAction / hand.BBAmount)?.RoundDeviation();
      res.EffStackOnFirstActionInM = (player.EffStackOnFirstAction / hand.M)?.RoundDeviation();

      res.EffStackOnFirstActionAmongVpipedInBB = (player.EffStackAmongVpipedOnFirstAction / hand.BBAmount)?.RoundDeviation();
      res.EffStackOnFirstActionAmongVpipedInM = (player.EffStackAmongVpipedOnFirstAction / hand.M)?.RoundDeviation();

      res.PlayersLeftCount = hand.PlayersLeftCount;
      // A hand with no hero counts the hero as folded.
      res.IsHeroFolded = !hand.HasHero || hand.GetHero().IsFolded;

      return res;
    }
  }
}
