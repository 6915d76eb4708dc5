/*
 * A plain data holder with public setters; every flag starts false and every count starts at zero,
 * and nothing here keeps the values consistent.
 */
namespace ZenreVex
{
	public class DrawEvaluationResult
	{
		public bool AhighInFDro { get; set; } = false;
		public bool FlushDraw { get; set; } = false;
		public bool StraightDraw { get; set; } = false;
		public bool Backdoor { get; set; } = false;
		public bool Gutshot { get; set; } = false;
		/// <summary>
		/// Separate from Gutshot, so either one can be set without the other.
		/// </summary>
		public int GutshotOut { get; set; } = 0;
		public bool IsDoubleFlushDraw { get; set; } = false;
		public int FlushOuts { get; set; } = 0;
		public int StraightOuts { get; set; } = 0;
		public int BackdoorCount { get; set; } = 0;
	}
}
