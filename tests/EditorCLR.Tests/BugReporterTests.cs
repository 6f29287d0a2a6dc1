/*
 * Drives the bug report dialog end to end. The constructor points BUG_TRACKER_DIR at a per-test
 * temp folder, so reports are filed there, and Dispose clears the variable and deletes the folder.
 * ShowAndPress opens the dialog modally while a WinForms timer polls the open forms and clicks the
 * named button. The tests then read back the filed entry, and one test checks CreateStringList on
 * a native array containing a null pointer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BugReporting;
using Xunit;

namespace EditorCLR.Tests
{
	public class BugReporterTests : IDisposable
	{
		private readonly string TrackerDir = Path.Combine(Path.GetTempPath(), "BugReporterTests_" + Guid.NewGuid().ToString("N"));

		public BugReporterTests()
		{
			Environment.SetEnvironmentVariable("BUG_TRACKER_DIR", TrackerDir);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("BUG_TRACKER_DIR", null);
			if (Directory.Exists(TrackerDir))
			{
				Directory.Delete(TrackerDir, true);
			}
		}

		/// <summary>
		/// Shows the dialog as the host does, presses the button captioned ButtonText once it is open
		/// and checks that it was pressed (so a false result is not a dialog that never showed).
		/// </summary>
		private static bool ShowAndPress(string ButtonText, List<string> LogFiles, string DumpFile)
		{
			bool Pressed = false;
			// The timer ticks on the UI thread inside the dialog's modal loop, which is how it can
			// find the dialog and press a button.
			Timer Poll = new Timer { Interval = 50 };
			Poll.Tick += (Sender, e) =>
			{
				Form Dialog = Application.OpenForms.OfType<TTPWebProxy.BugReportDialog>().FirstOrDefault();
				Button Target = Dialog == null ? null : FindButton(Dialog, ButtonText);
				if (Target != null)
				{
					// Stopped before the click, so a later tick cannot press the button again.
					Poll.Stop();
					Pressed = true;
					Target.PerformClick();
				}
			};
			Poll.Start();
			try
			{
				// The multi-line description lets the tests check that a line break survives in
				// the report.
				bool Result = BugReporter.ShowSubmitBugDialog(LogFiles, DumpFile, "Crash on save", "Line one\nLine two", "A", "Single", "Always", "Bug", "Crash", "Editor", "1.2", 3u, "None");
				Assert.True(Pressed, "the dialog never showed");
				return Result;
			}
			finally
			{
				Poll.Dispose();
			}
		}

		private static Button FindButton(Control Parent, string ButtonText)
		{
			foreach (Control Child in Parent.Controls)
			{
				// Searches child controls depth first, since a button may sit inside a container.
				Button Found = Child is Button && Child.Text == ButtonText ? (Button)Child : FindButton(Child, ButtonText);
				if (Found != null)
				{
					return Found;
				}
			}
			return null;
		}

		[Fact]
		public void OkFilesReportWithExistingFilesAndSkipsMissingOnes()
		{
			Directory.CreateDirectory(TrackerDir);
			string Log = Path.Combine(TrackerDir, "editor.log");
			string Dump = Path.Combine(TrackerDir, "crash.dmp");
			File.WriteAllText(Log, "log text");
			File.WriteAllText(Dump, "dump bytes");

			// The missing log path is passed on purpose and must be skipped without failing.
			Assert.True(ShowAndPress("OK", new List<string> { Log, Path.Combine(TrackerDir, "missing.log") }, Dump));

			// The folder starts empty, so the first report is filed as entry 1.
			string Entry = Path.Combine(TrackerDir, "1");
			string Report = File.ReadAllText(Path.Combine(Entry, "report.txt"));
			Assert.Contains("Summary: Crash on save\n", Report);
			Assert.Contains("PlatformStatus: 3\n", Report);
			Assert.Contains("Area: Editor\n", Report);
			// Description ends the report, so its second line carries no tab indent; CRLF is
			// normalized before the comparison.
			Assert.EndsWith("Description: Line one\nLine two\n", Report.Replace("\r\n", "\n"));
			Assert.Equal("log text", File.ReadAllText(Path.Combine(Entry, "editor.log")));
			Assert.Equal("dump bytes", File.ReadAllText(Path.Combine(Entry, "crash.dmp")));
			// Three files: report.txt, the log and the dump, with nothing for the missing log.
			Assert.Equal(3, Directory.GetFiles(Entry).Length);
		}

		[Fact]
		public void CancelFilesNothing()
		{
			Assert.False(ShowAndPress("Cancel", new List<string>(), null));
			// Cancel returns false and leaves no entry in the tracker folder.
			Assert.False(Directory.Exists(TrackerDir) && Directory.GetFileSystemEntries(TrackerDir).Length > 0);
		}

		[Fact]
		public unsafe void CreateStringListSkipsNullEntries()
		{
			// The middle pointer is null, and only the two allocated strings are freed afterwards.
			IntPtr[] Native = { Marshal.StringToHGlobalUni("first"), IntPtr.Zero, Marshal.StringToHGlobalUni("third") };
			try
			{
				fixed (IntPtr* Array = Native)
				{
					Assert.Equal(new[] { "first", "third" }, BugReporter.CreateStringList((char**)Array, Native.Length));
				}
			}
			finally
			{
				Marshal.FreeHGlobal(Native[0]);
				Marshal.FreeHGlobal(Native[2]);
			}
		}
	}
}
