using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The markers the user set on single players.
    /// </summary>
    public class ColorMarkersRepository : ColorMarkersRepositoryBase<NicknameRoom>
    {
        public ColorMarkersRepository() : base("color_markers")
        {
        }

        protected override string ToName(NicknameRoom key) => (int)key.Room + "|" + key.Nickname;
    }
}
