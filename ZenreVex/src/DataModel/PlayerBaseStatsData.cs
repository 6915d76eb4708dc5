/*
 * Field-only record pairing a player nickname with boolean action flags, some with matching
 * opportunity flags.
 */
namespace ZenreVex.DataModel
{
    public class PlayerBaseStatsData
    {
        public string Nickname;
        public bool DidVpip;
        public bool DidPfr;

        public bool VpipOpp;
        public bool DidLimp;
        public bool LimpOpp;
    }
}
