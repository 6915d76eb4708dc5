namespace CalsaLia.PokerMasterCore.Packets
{
    public class GameResultInfo
    {
        public GamePotResultInfo[] StGamePotResultInfo;
    }
}
