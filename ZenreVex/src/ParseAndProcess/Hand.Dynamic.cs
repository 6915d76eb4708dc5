namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
		/// <summary>The title of the table window a dynamic hand was built from (poker-client messages).</summary>
		public string TableTitle;
	}
}
