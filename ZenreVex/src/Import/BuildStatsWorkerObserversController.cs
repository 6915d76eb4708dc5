using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZenreVex.Import
{
	/// <summary>
	/// Joins the observers of the stats-building workers that run side by side: Started is raised
	/// when the first of them starts, Stopped or Completed once the last of them ends (Stopped if any
	/// of them was stopped).
	/// </summary>
	public class BuildStatsWorkerObserversController
	{
		private readonly List<BuildStatsWorkerPararrelObserver> observers = new List<BuildStatsWorkerPararrelObserver>();
		private int running;
		private bool anyStopped;

		public event Action Started = delegate { };
		public event Action Stopped = delegate { };
		public event Action Completed = delegate { };

		public bool IsWorking { get { lock (observers) return observers.Any(x => x.IsWorking); } }
		public bool IsStopping { get { lock (observers) return observers.Any(x => x.IsStopping); } }
		public int HandsProcessedCount { get { lock (observers) return observers.Sum(x => x.HandsProcessedCount); } }
		public int ErrorsCount { get { lock (observers) return observers.Sum(x => x.ErrorsCount); } }

		/// <summary>A new observer for one more worker, reporting to this controller.</summary>
		public BuildStatsWorkerPararrelObserver CreateObserver()
		{
			var observer = new BuildStatsWorkerPararrelObserver { Controller = this, SavingPlayersClock = new Stopwatch() };
			lock (observers)
				observers.Add(observer);
			return observer;
		}

		public void OnBswStarted(BuildStatsWorkerPararrelObserver observer)
		{
			lock (observers)
			{
				if (++running > 1)
					return;
				anyStopped = false;
			}

			Started();
		}

		public void OnBswPreviewStop(BuildStatsWorkerPararrelObserver observer)
		{
			lock (observers)
				anyStopped = true;
		}

		public void OnBswStopped(BuildStatsWorkerPararrelObserver observer)
		{
			OnBswEnded();
		}

		public void OnBswCompleted(BuildStatsWorkerPararrelObserver observer)
		{
			OnBswEnded();
		}

		private void OnBswEnded()
		{
			bool stopped;
			lock (observers)
			{
				if (--running > 0)
					return;
				stopped = anyStopped;
			}

			if (stopped)
				Stopped();
			else
				Completed();
		}
	}
}
