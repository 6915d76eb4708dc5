/*
 * Parallel variant. Start launches threadsCount tasks that each run the same pull-and-handle loop
 * over the shared enumerator. It returns right after raising Started. The end of the run is
 * reported from task continuations: the last task to finish raises either Stopped or Completed.
 * With threadsCount of zero, no task runs, and only Started is raised.
 */
namespace ZenreVex.Import
{
	public abstract class EnumerationWorkerThreaded<T> : EnumerationWorker<T>
	{
		private readonly int threadsCount;
		private System.Collections.Generic.List<System.Threading.Tasks.Task> tasksList;
		private bool anyTaskFaulted;

		protected EnumerationWorkerThreaded (System.Collections.Generic.IEnumerator<T> enumerator, int threadsCount) : 
		    base(enumerator)
		{
			tasksList = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
			this.threadsCount = threadsCount;
		}

		public override void Start ()
		{
		    if (WorkerObserver != null)
                WorkerObserver.OnPreviewStarted ();

			if (IsStopping)
				throw new System.InvalidOperationException("Tying to start EnumerationWorker while it is stopping");

			for (int i = 0; i < threadsCount; i++)
			{
				// Each task start is delayed by 100 ms, so four threads take about 400 ms to
				// launch.
				System.Threading.Thread.Sleep(100);
                tasksList.Add(System.Threading.Tasks.Task.Factory.StartNew(WorkerThread));
			}

			// This iterates over a copy, because OnTaskCompleted may remove tasks from tasksList
			// while the loop is still attaching continuations.
			foreach (var task in tasksList.ToArray())
				task.ContinueWith(OnTaskCompleted);

			OnStarted ();
		}

		/// <summary>
		/// An exception thrown by Handle ends only this task. The task is marked faulted, and
		/// OnTaskCompleted records that.
		/// </summary>
		public void WorkerThread()
		{
			T item;

			while (!StopRequested)
			{
				lock (Enumerator)
				{
					if (!Enumerator.MoveNext ())
						break;

					item = Enumerator.Current;
				}

				Handle(item);
				OnItemHandled(item);
			}
		}

		public void OnTaskCompleted(System.Threading.Tasks.Task task)
		{
			lock (tasksList)
			{
				tasksList.Remove (task);
				// With |=, the flag stays set once any task in the run has faulted.
				anyTaskFaulted |= task.IsFaulted;

	            // Only the last task to finish goes on, so Stopped or Completed is raised once per
	            // run; a run in which a task failed ends as stopped, not completed.
	            if (tasksList.Count != 0)
	                return;
			}

            if (StopRequested || anyTaskFaulted)
            {
                // Both flags are reset, so the next run starts clean.
                StopRequested = false;
                anyTaskFaulted = false;
                OnStopped();
                IsStopping = false;
            }
            else
            {
			    OnCompleted ();
            }
		}
	}
}
