/*
 * Writes a report filter to the file its wrapper names and reads one back from a path, wrapping
 * the result with that path.
 */
using Common;
using System;
using System.IO;

namespace ZenreVex.DataView.Reports
{
	public class ReportFilterSaveLoad : IReportFilterSaveLoad
	{
		public void Save(ReportFilterFileInfo filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			if (string.IsNullOrWhiteSpace(filter.FileName))
			{
				throw new ArgumentException("ReportFilterFileInfo should have FileName until it can be saved");
			}

			// The folder is created before writing, so a filter can be saved into a new directory.
			DirectoryHelper.CreateIfNotExists(DirectoryHelper.GetDirectoryAbsolutePath(filter.FileName));
			var objSave = new SaveLoadObjectProto();
			objSave.TrySaveObject(filter.FileName, filter.Filter);
		}

		public ReportFilterFileInfo Load(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			if (File.Exists(path) == false)
			{
				return null;
			}

			var objSave = new SaveLoadObjectProto();
			var obj = objSave.TryLoadObject<ReportFilter>(path);

			// Missing files and null loads both give null, not an exception.
			return obj == null
				? null
				: new ReportFilterFileInfo(obj, path);
		}
	}
}
