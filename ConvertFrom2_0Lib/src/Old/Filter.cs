using System.Collections.Generic;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A filter as version 2.0 saved it (Config\Filters\*.filter). No first-commit file fixes its tags; they are
    /// chosen here, in the order of the fields, and must not change since they are the file format.
    /// </summary>
    [ProtoContract]
    public class Filter
    {
        [ProtoMember(1)] public int Id;
        [ProtoMember(2)] public string Name;
        [ProtoMember(3)] public bool IsBase;
        [ProtoMember(4)] public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();
        [ProtoMember(5)] public bool IsPostflopDiagramGroupsDefault;
        [ProtoMember(6)] public List<int> GroupsIds = new List<int>();
        [ProtoMember(7)] public HandStrengthFilter HandStregth = new HandStrengthFilter();
        [ProtoMember(8)] public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
        [ProtoMember(9)] public bool IsBoardGroupsDefault;
        [ProtoMember(10)] public List<int> BoardGroupsIds = new List<int>();
        [ProtoMember(11)] public bool IsBetSizingGroupsDefault;
        [ProtoMember(12)] public ConfigBetSizing BetSizing = new ConfigBetSizing();
        [ProtoMember(13)] public BuildStatRules BuildStatRules = new BuildStatRules();
    }
}
