using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>The trial of this computer, as the vendor server grants it.</summary>
    [ProtoContract]
    public class TrialInfo
    {
        [ProtoMember(1)]
        public bool IsActive;
        [ProtoMember(2)]
        public double DaysLeft;
    }
}
