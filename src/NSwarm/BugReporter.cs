/*
 * Holds the state for one agent connection: its owning interface, the connection wrapper and
 * handle, a native callback pointer and its configuration. BugReporter adds two helpers. One turns
 * a native array of wide-character strings into a managed list. The other fills in a bug report
 * dialog, shows it modally and reports whether it closed with OK.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace NSwarm
{
	internal class MessageThreadData
	{
		public FSwarmInterfaceManagedImpl Owner;
		public IAgentInterfaceWrapper Connection;
		public int ConnectionHandle;
        public unsafe void* ConnectionCallbackData;
		public AgentConfiguration ConnectionConfiguration;
	}

}; // NSwarm namespace

namespace BugReporting
{
    internal sealed class BugReporter
    {
        /// <summary>
        /// Null entries are skipped, so the list can hold fewer than Count items. For example,
        /// three pointers with a null in the middle give two strings. Each pointer that is not null
        /// must point to a null-terminated UTF-16 string.
        /// </summary>
        public unsafe static List<string> CreateStringList(char** StringArray, int Count)
        {
            List<string> list = new List<string>();
            // Presizing avoids regrowth; a negative Count throws here.
            list.Capacity = Count;
            for (int i = 0; i < Count; i++)
            {
                char* Native = StringArray[i];
                if (Native != null)
                {
                    list.Add(new string(Native));
                }
            }
            return list;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ShowSubmitBugDialog(List<string> logFiles, string dumpFile, string summary, string description, string severity, string singleMultiBoth, string reproducibility, string type, string subType, string area, string version, uint platformStatus, string workaround)
        {
            try
            {
                Application.EnableVisualStyles();
                // The text rendering default can only be set before the first window is created; a
                // later call throws and the default already set stands.
                try { Application.SetCompatibleTextRenderingDefault(false); } catch (InvalidOperationException) { }
                using TTPWebProxy.BugReportDialog bugReportDialog = new TTPWebProxy.BugReportDialog();
                bugReportDialog.Summary = summary;
                bugReportDialog.Description = description;
                bugReportDialog.Severity = severity;
                bugReportDialog.SingleMultiBoth = singleMultiBoth;
                bugReportDialog.Reproducibility = reproducibility;
                bugReportDialog.Type = type;
                bugReportDialog.SubType = subType;
                bugReportDialog.Area = area;
                bugReportDialog.Version = version;
                // The unsigned value is cast unchecked, so values above int.MaxValue become
                // negative.
                bugReportDialog.PlatformStatus = (int)platformStatus;
                bugReportDialog.LogFiles = logFiles;
                bugReportDialog.DumpFile = dumpFile;
                bugReportDialog.Workaround = workaround;
                // ShowDialog blocks until the dialog closes, and only OK gives true.
                return bugReportDialog.ShowDialog() == DialogResult.OK;
            }
            catch (Exception)
            {
                // Any exception while building or showing the dialog gives the same false as a
                // cancelled dialog.
                return false;
            }

        }
    }
}
