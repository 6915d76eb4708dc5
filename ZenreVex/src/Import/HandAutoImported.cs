using Microsoft.Practices.Prism.Events;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>Published by AutoImportWorker for each new hand it has stored.</summary>
	public class HandAutoImported : CompositePresentationEvent<Hand>
	{
	}
}
