using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	/// <summary>Observer of a stats-building worker: also told when the players cache is saved and of hands that failed.</summary>
	public interface IBuildStatsWorkerObserver : IEnumerationWorkerObserver<Hand>
	{
		void OnPreviewSavePlayersCache();
		void OnPlayersCacheSaved();
		void OnErrorInHand(Hand hand);
	}
}
