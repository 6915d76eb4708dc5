namespace HudBase
{
    /// <summary>
    /// The controller of the HUD base library (HUD windows over poker tables), registered in Workflow
    /// at start. Nothing in the build calls it yet; the issue that brings the HUD part in completes it.
    /// </summary>
    public class HudBaseController
    {
    }
}
