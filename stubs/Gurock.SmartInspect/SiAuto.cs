// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
namespace Gurock.SmartInspect
{
    /// <summary>
    /// The process-wide logger and its default session. Si starts disabled, with no connections.
    /// </summary>
    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect("Auto");
        public static readonly Session Main = new Session(Si, "Main");
    }
}
