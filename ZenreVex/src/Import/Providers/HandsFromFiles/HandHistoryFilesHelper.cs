/*
 * Checks case-sensitively whether a file name ends in .txt or .xml.
 */
namespace ZenreVex.Import.Providers.HandsFromFiles
{
	public class HandHistoryFilesHelper
	{
		public static bool HasHandHistoryFileExtension(string file)
		{
			return file.EndsWith(".txt") || file.EndsWith(".xml");
		}
	}
}
