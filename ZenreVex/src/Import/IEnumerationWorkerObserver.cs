namespace ZenreVex.Import
{
	/// <summary>Told by an EnumerationWorker of its lifecycle and of each item handled.</summary>
	public interface IEnumerationWorkerObserver<T> : IWorkerObserver
	{
		void OnItemHandled(T item);
	}
}
