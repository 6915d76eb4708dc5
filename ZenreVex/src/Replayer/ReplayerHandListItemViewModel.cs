using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>A row of the replayer's hand list.</summary>
    public class ReplayerHandListItemViewModel : ObservableObject
    {
        public ReplayerHandListItem Model { get; }

        public ReplayerHandListItemViewModel(ReplayerHandListItem model)
        {
            Model = model;
        }

        public static ReplayerHandListItemViewModel FromHand(Hand hand, string heroname)
        {
            return new ReplayerHandListItemViewModel(ReplayerHandListItemHelper.Convert(hand, heroname));
        }

        public override string ToString()
        {
            var hand = Model.Hand;
            // Example: "05.03 14:30  pot 12.5  won 3". "0.##" drops trailing zeros, so a pot of 12
            // shows as "12". The null parts add nothing, so "won" appears only when the hero put
            // money in voluntarily.
            return $"{hand.DatePlayed:dd.MM HH:mm}  pot {Model.FinalPot:0.##}" + (Model.HeroDidVpip ? $"  won {Model.HeroAmountWon:0.##}" : null) + (Model.HasShowdown ? "  SD" : null);
        }
    }
}
