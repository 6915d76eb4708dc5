namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's hands and VPIP / PFR / limp counts, as the light import stores them in the
    /// players table. The rates are percents (0 without opportunities); PFR counts over the VPIP
    /// opportunities.
    /// </summary>
    public class BaseStats
    {
        public int Hands;
        public int VpipCases;
        public int PfrCases;
        public int VpipOpps;
        public int LimpCases;
        public int LimpOpps;

        public double Vpip => Percent(VpipCases, VpipOpps);

        public double Pfr => Percent(PfrCases, VpipOpps);

        public double Limp => Percent(LimpCases, LimpOpps);

        /// <summary>
        /// Adds the other player's counts; null adds nothing.
        /// </summary>
        public void Add(BaseStats other)
        {
            if (other == null)
                return;
            Hands += other.Hands;
            VpipCases += other.VpipCases;
            PfrCases += other.PfrCases;
            VpipOpps += other.VpipOpps;
            LimpCases += other.LimpCases;
            LimpOpps += other.LimpOpps;
        }

        private static double Percent(int cases, int opps) => opps == 0 ? 0 : cases * 100.0 / opps;
    }
}
