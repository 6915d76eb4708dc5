/*
 * Base lifecycle for workers. Start and Stop run under LockObject. Each transition raises the
 * Started, Stopped or Completed event and then notifies the optional WorkerObserver. Stop only
 * sets flags: the derived loops poll StopRequested, raise Stopped and then clear IsStopping
 * themselves.
 */
namespace ZenreVex.Import
{
	public abstract class Worker  
	{
		public event System.Action<Worker> Started = delegate { };
		public event System.Action<Worker> Stopped = delegate { };
		public event System.Action<Worker> Completed = delegate { };

		public IWorkerObserver WorkerObserver;
		protected bool StopRequested { get; set; }
		protected object LockObject = new object();
		public bool IsStopping;

		// Methods
		public virtual void Start ()
		{
			lock (LockObject)
			{
				if (WorkerObserver != null)
					WorkerObserver.OnPreviewStarted();

				// The observer has already received its preview notice before this throws.
				if (IsStopping)
					throw new System.InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

				StopRequested = false;

				OnStarted ();
			}
		}

		public virtual void Stop ()
		{
			lock (LockObject)
			{
				if (WorkerObserver != null)
					WorkerObserver.OnPreviewStopped();

                // Neither flag halts any work here; the derived loops check StopRequested between
                // items.
                IsStopping = true;

				StopRequested = true;
			}
		}

		// "On" methods																						
		protected virtual void OnStarted ()
		{
			if (Started != null)
				Started (this);

			if (WorkerObserver != null)
				WorkerObserver.OnStarted ();
		}

		/// <summary>
		/// The event fires before the observer is notified; the same order holds in OnStarted and
		/// OnStopped.
		/// </summary>
		protected virtual void OnCompleted ()
		{
			if (Completed != null)
				Completed (this);

            if (WorkerObserver != null)
				WorkerObserver.OnCompleted ();
		}

		protected virtual void OnStopped ()
		{
			if (Stopped != null)
				Stopped (this);

			if (WorkerObserver != null)
				WorkerObserver.OnStopped ();
		}
	}
}
