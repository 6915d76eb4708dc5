using Common;
using ZenreVex.Database;
using ZenreVex.Telemetry;

namespace ZenreVex.Import
{
	/// <summary>
	/// Keeps an import within limitMb of process memory: past the limit the statistics cache drops
	/// what it holds unchanged (PsdCache.Clear keeps unsaved changes).
	/// </summary>
	public class ImportMemoryLimitPolicy : IMemoryLimitPolicy
	{
		private readonly long limitMb;

		public ImportMemoryLimitPolicy(long limitMb)
		{
			this.limitMb = limitMb;
		}

		public bool IsLimitReached(long usedMb)
		{
			return usedMb >= limitMb;
		}

		public void OnLimitReached(long usedMb)
		{
			Telemetric.TrackEventOnce(TeleEvents.MemoryLimitReahed);
			Workflow.Get<PsdCache>()?.Clear();
		}
	}
}
