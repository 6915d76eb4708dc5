using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// The main log session for code that cannot reach ZenreVex's LogSessions; it writes through
    /// SiAuto.Si under the same name, "Main".
    /// </summary>
    public static class Logger
    {
        public static readonly SessionAdvanced Main = new SessionAdvanced(SiAuto.Si, "Main");
    }
}
