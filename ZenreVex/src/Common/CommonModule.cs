using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Registers the common UI services of the program.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
        }
    }
}
