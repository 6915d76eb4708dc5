namespace ZenreVex.Model
{
    /// <summary>Case: the hand hits the condition; Opp: the player had the chance to.</summary>
    public class CaseOpp
    {
        public bool Case;
        public bool Opp;
    }
}
