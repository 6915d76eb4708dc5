/*
 * Pairs a hand's view settings with the hero's name and the hand's actual and EV net winnings, for
 * one row in the hands tabs. Hand is read through HandViewProps, which must be set first.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class HandInTabsData
	{
		private HandViewProps _HandViewProps;
	
		public HandViewProps HandViewProps
		{
			get { return _HandViewProps; }
			set { _HandViewProps = value; }
		}
		
		public Hand Hand
		{
			get { return HandViewProps.Hand; }
		}
	
		private double _NetWon;
	
		public double NetWon
		{
			get { return _NetWon; }
			set { _NetWon = value; }
		}
	
		private double _EvNetWon;
	
		public double EvNetWon
		{
			get { return _EvNetWon; }
			set { _EvNetWon = value; }
		}

		private string _Heroname;
	
		public string Heroname
		{
			get { return _Heroname; }
			set { _Heroname = value; }
		}
	}
}
