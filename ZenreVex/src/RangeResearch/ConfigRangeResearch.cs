using System.Runtime.CompilerServices;

using Common;

using ProtoBuf;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class ConfigRangeResearch : SingleFileObject<ConfigRangeResearch>
    {
        static ConfigRangeResearch _i;

        public static ConfigRangeResearch I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_i == null)
                    _i = new ConfigRangeResearch().Load();

                return _i;
            }
        }

        /// <summary>
        /// Protobuf tag 1 identifies this field in the saved file, so changing the number stops
        /// existing files from filling it.
        /// </summary>
        [ProtoMember(1)]
        public int ReportPopupProfileId;
    }
}
