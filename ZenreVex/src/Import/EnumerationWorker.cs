/*
 * Base worker that pulls items from a shared enumerator and passes each one to the subclass's
 * Handle, then notifies the observer. Start runs this loop on the calling thread and returns only
 * when the loop ends. An exhausted enumerator ends the run as Completed. A Stop request ends it as
 * Stopped and then clears IsStopping.
 */
namespace ZenreVex.Import
{
	public abstract class EnumerationWorker<T> : Worker  
	{
		private IEnumerationWorkerObserver<T> enumerationWorkerObserver;

		public IEnumerationWorkerObserver<T> EnumerationWorkerObserver
		{
			get { return enumerationWorkerObserver; }
			// Also sets the base WorkerObserver, so the lifecycle notices from Worker reach the
			// same observer.
			set { enumerationWorkerObserver = value; WorkerObserver = value; }
		}

		private System.Collections.Generic.IEnumerator<T> enumerator;

		public System.Collections.Generic.IEnumerator<T> Enumerator
		{
			get { return enumerator; }
			set { enumerator = value; }
		}

		// Constructors
		public EnumerationWorker (System.Collections.Generic.IEnumerator<T> enumerator)
		{
			Enumerator = enumerator;
		}

		// Methods
		public abstract void Handle (T item);

		public override void Start ()
		{
			lock (LockObject)
			{
				// Unlike Worker.Start, a start during a pending stop returns silently instead of
				// throwing.
				if (IsStopping)
					return;

				if (EnumerationWorkerObserver != null)
					EnumerationWorkerObserver.OnPreviewStarted();

				base.Start ();
			}

			T item;

			while (!StopRequested)
			{
				// MoveNext and Current are read together under the lock, so concurrent callers
				// never get the same item. Handle runs outside the lock.
				lock (Enumerator)
				{
					if (!Enumerator.MoveNext ())
						break;

					item = Enumerator.Current;
				}

				Handle (item);
                OnItemHandled(item);
			}

			if (StopRequested)
			{
				StopRequested = false;
				OnStopped();
				IsStopping = false;
				return;
			}

			OnCompleted();
		}

		protected void OnItemHandled(T item)
		{
			if (EnumerationWorkerObserver != null)
				EnumerationWorkerObserver.OnItemHandled(item);
		}
	}
}
