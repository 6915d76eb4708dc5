using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's filter in tournament mode (ConfigPlayersList).
    /// </summary>
    [ProtoContract]
    public class PlayersTournametnsFilter
    {
        [ProtoMember(1)]
        public Range HandsRange;
        [ProtoMember(2)]
        public Range VpipRange;
        [ProtoMember(3)]
        public Range PfrRange;
        [ProtoMember(4)]
        public Range WonRange;
        [ProtoMember(5)]
        public Range RoiRange;
        [ProtoMember(6)]
        public Range TournamentsCountRange;

        /// <summary>
        /// True when every range is its widest: hands and tournaments zero to infinity, VPIP and
        /// PFR 0 to 100, won and ROI unbounded.
        /// </summary>
        public bool IsDefault()
        {
            return HandsRange.IsZeroToInf &&
                VpipRange.IsFrom0To100 &&
                PfrRange.IsFrom0To100 &&
                WonRange.IsInfToInf &&
                RoiRange.IsInfToInf &&
                TournamentsCountRange.IsZeroToInf;
        }
    }
}
