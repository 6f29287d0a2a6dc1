// Stand-in for the bug tracker server, which is not available here: each report is filed as a new
// numbered folder (1, 2, 3, ...) under BUG_TRACKER_DIR, or <temp>/BugTracker when that is not set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TTPWebProxy
{
	internal static class BugTracker
	{
		public static string Folder
		{
			get
			{
				string Dir = Environment.GetEnvironmentVariable("BUG_TRACKER_DIR");
				return string.IsNullOrEmpty(Dir) ? Path.Combine(Path.GetTempPath(), "BugTracker") : Dir;
			}
		}

		/// <summary>
		/// Files a report: report.txt holds one "Name: value" line per field (continuation lines are
		/// indented with a tab, except in the last field, which is written as is), and each of Files
		/// that exists is copied in beside it. Returns the new entry's folder.
		/// </summary>
		public static string Submit(IList<KeyValuePair<string, string>> Fields, IEnumerable<string> Files)
		{
			string Root = Folder;
			int Number = 1;
			while (Directory.Exists(Path.Combine(Root, Number.ToString())))
			{
				Number++;
			}
			string Entry = Directory.CreateDirectory(Path.Combine(Root, Number.ToString())).FullName;

			StringBuilder Report = new StringBuilder();
			for (int i = 0; i < Fields.Count; i++)
			{
				string Value = (Fields[i].Value ?? "").Replace("\r\n", "\n");
				if (i < Fields.Count - 1)
				{
					Value = Value.Replace("\n", "\n\t");
				}
				Report.Append(Fields[i].Key).Append(": ").Append(Value).Append('\n');
			}
			File.WriteAllText(Path.Combine(Entry, "report.txt"), Report.ToString());

			foreach (string FilePath in Files)
			{
				if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
				{
					continue;
				}
				// Two files of the same name (or one called report.txt) must not overwrite each other.
				string Target = Path.Combine(Entry, Path.GetFileName(FilePath));
				for (int Copy = 2; File.Exists(Target); Copy++)
				{
					Target = Path.Combine(Entry, Copy + "_" + Path.GetFileName(FilePath));
				}
				File.Copy(FilePath, Target);
			}
			return Entry;
		}
	}
}
