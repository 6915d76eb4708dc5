using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	/// <summary>Published when a manual import has ended, completed or stopped.</summary>
	public class ManualImportStopped : CompositePresentationEvent<object>
	{
	}
}
