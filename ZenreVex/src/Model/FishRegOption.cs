using ProtoBuf;
using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    /// <summary>
    /// When a player counts as a regular in a game type: enough hands, VPIP not above MaxVpip and
    /// VPIP minus PFR not above MaxVpipPfrGap (all in percent). Everyone else is a fish.
    /// </summary>
    [ProtoContract]
    public class FishRegOption
    {
        [ProtoMember(1)]
        public int MinHands = 30;

        [ProtoMember(2)]
        public double MaxVpip = 30;

        [ProtoMember(3)]
        public double MaxVpipPfrGap = 10;

        public bool IsReg(BaseStats stats)
        {
            return stats.Hands >= MinHands && stats.Vpip <= MaxVpip && stats.Vpip - stats.Pfr <= MaxVpipPfrGap;
        }
    }
}
