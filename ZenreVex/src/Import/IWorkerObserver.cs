namespace ZenreVex.Import
{
	/// <summary>Told by a Worker of its lifecycle.</summary>
	public interface IWorkerObserver
	{
		void OnPreviewStarted();
		void OnStarted();
		void OnPreviewStopped();
		void OnStopped();
		void OnCompleted();
	}
}
