namespace HudBase
{
    /// <summary>
    /// The controller of the HUD base library (HUD windows over poker tables), registered in Workflow
    /// at start. Nothing in the build calls it.
    /// </summary>
    public class HudBaseController
    {
    }
}
