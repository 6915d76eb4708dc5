using System.Threading.Tasks;
using Common;
using ZenreVex.Import;

namespace ZenreVex.Common
{
    /// <summary>
    /// Whether hands are being loaded into the database (a manual import runs), and a wait for its end.
    /// </summary>
    public static class Loading
    {
        public static bool IsLoadingState => Workflow.Get<ImportStateProvider>()?.IsManualImportRunning == true;

        public static async Task WaitUntilLoadingCompleteAsync()
        {
            while (IsLoadingState)
                await Task.Delay(250);
        }
    }
}
