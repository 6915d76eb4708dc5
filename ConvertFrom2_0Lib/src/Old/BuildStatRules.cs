using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>How the stats of a 2.0 filter were built. Tags chosen here (no first-commit file fixes them).</summary>
    [ProtoContract]
    public class BuildStatRules
    {
        [ProtoMember(1)] public bool DoNotBuildSecondDiagram;
    }
}
