namespace ZenreVex.DataModel
{
    /// <summary>
    /// How a player's hand meets a filter: Opp - the filter's situation came up, Case - the player
    /// took the filter's action in it, Hit - the hand-strength conditions held too.
    /// </summary>
    public class HitCaseOpp
    {
        public bool Hit;
        public bool Case;
        public bool Opp;
    }
}
