/*
 * Creates one instance each of the import providers, the prepared-filters repository and the
 * auto-import worker, registers each with Workflow, and then subscribes ConfigHeronames.I to
 * auto-import.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Import.Database.Filters;
using ZenreVex.Import.Deals.Hands;
using ZenreVex.Import.Providers;

namespace ZenreVex.Import
{
	public class ImportModule
	{
		public void Initialize()
		{
			// The explicit type argument registers the instance under the interface rather than
			// its concrete class.
			Workflow.RegisterInstance<ILastHandsProvider>(new LastHandsProvider());
			Workflow.RegisterInstance(new PreparedFiltersRepository());
			Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
			Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
			Workflow.RegisterInstance(new ImportStateProvider());
			Workflow.RegisterInstance<IHandsOnTableProvider>(new HandsOnTableProvider());
			Workflow.RegisterInstance(new HandsCounterDataProvider());
			Workflow.RegisterInstance(new AutoImportWorker());
			ConfigHeronames.I.SubscribeToAutoImport();
		}
	}
}
