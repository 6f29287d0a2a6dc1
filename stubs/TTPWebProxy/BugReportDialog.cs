// Stand-in for the separate bug-report dialog library, which is not available here: shows the report
// for review (summary and description editable) and files it with BugTracker on OK.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TTPWebProxy
{
	/// <summary>
	/// Shows a bug report for review: only the summary and description are editable, and on load
	/// every other field is listed read-only in the details box. OK passes all fields to
	/// BugTracker.Submit in filing order, with the log files and the dump file as attachments. If
	/// Submit throws, the dialog shows the exception's message and stays open; otherwise it closes
	/// with an OK result. Cancel closes it without submitting.
	/// </summary>
	internal class BugReportDialog : Form
	{
		private TextBox SummaryBox = new TextBox();
		private TextBox DescriptionBox = new TextBox();
		private TextBox DetailsBox = new TextBox();
		private Button OkButton = new Button();
		private Button CancelBtn = new Button();

		public string Severity { get; set; }
		public string SingleMultiBoth { get; set; }
		public string Reproducibility { get; set; }
		public string Type { get; set; }
		public string SubType { get; set; }
		public string Area { get; set; }
		public string Version { get; set; }
		public int PlatformStatus { get; set; }
		public List<string> LogFiles { get; set; }
		public string DumpFile { get; set; }
		public string Workaround { get; set; }

		public string Summary
		{
			get { return SummaryBox.Text; }
			set { SummaryBox.Text = value; }
		}

		public string Description
		{
			get { return DescriptionBox.Text; }
			set { DescriptionBox.Text = value; }
		}

		public BugReportDialog()
		{
			Text = "Submit Bug";
			ClientSize = new Size(560, 480);
			StartPosition = FormStartPosition.CenterScreen;

			DescriptionBox.Multiline = true;
			DescriptionBox.AcceptsReturn = true;
			DescriptionBox.ScrollBars = ScrollBars.Vertical;
			DescriptionBox.Dock = DockStyle.Fill;
			DetailsBox.Multiline = true;
			DetailsBox.ReadOnly = true;
			DetailsBox.ScrollBars = ScrollBars.Both;
			DetailsBox.WordWrap = false;
			DetailsBox.Dock = DockStyle.Bottom;
			DetailsBox.Height = 180;
			SummaryBox.Dock = DockStyle.Top;

			OkButton.Text = "OK";
			OkButton.Click += OnOk;
			CancelBtn.Text = "Cancel";
			CancelBtn.DialogResult = DialogResult.Cancel;
			CancelButton = CancelBtn;
			FlowLayoutPanel Buttons = new FlowLayoutPanel();
			Buttons.FlowDirection = FlowDirection.RightToLeft;
			Buttons.Dock = DockStyle.Bottom;
			Buttons.Height = 34;
			Buttons.Controls.Add(CancelBtn);
			Buttons.Controls.Add(OkButton);

			// Docking runs from the last control added to the first, so the filling box goes first.
			Controls.Add(DescriptionBox);
			Controls.Add(MakeLabel("Description:"));
			Controls.Add(SummaryBox);
			Controls.Add(MakeLabel("Summary:"));
			Controls.Add(DetailsBox);
			Controls.Add(Buttons);
			SummaryBox.TabIndex = 0;
			DescriptionBox.TabIndex = 1;
			DetailsBox.TabIndex = 2;
			Buttons.TabIndex = 3;
		}

		private static Label MakeLabel(string Text)
		{
			Label Caption = new Label();
			Caption.Text = Text;
			Caption.AutoSize = true;
			Caption.Dock = DockStyle.Top;
			return Caption;
		}

		/// <summary>
		/// The report's fields in filing order; the multi-line description comes last.
		/// </summary>
		private List<KeyValuePair<string, string>> GetFields()
		{
			List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
			Fields.Add(new KeyValuePair<string, string>("Summary", Summary));
			Fields.Add(new KeyValuePair<string, string>("Severity", Severity));
			Fields.Add(new KeyValuePair<string, string>("SingleMultiBoth", SingleMultiBoth));
			Fields.Add(new KeyValuePair<string, string>("Reproducibility", Reproducibility));
			Fields.Add(new KeyValuePair<string, string>("Type", Type));
			Fields.Add(new KeyValuePair<string, string>("SubType", SubType));
			Fields.Add(new KeyValuePair<string, string>("Area", Area));
			Fields.Add(new KeyValuePair<string, string>("Version", Version));
			Fields.Add(new KeyValuePair<string, string>("PlatformStatus", PlatformStatus.ToString()));
			Fields.Add(new KeyValuePair<string, string>("Workaround", Workaround));
			Fields.Add(new KeyValuePair<string, string>("LogFiles", LogFiles == null ? "" : string.Join("; ", LogFiles)));
			Fields.Add(new KeyValuePair<string, string>("DumpFile", DumpFile));
			Fields.Add(new KeyValuePair<string, string>("Description", Description));
			return Fields;
		}

		protected override void OnLoad(EventArgs e)
		{
			// The properties are set after construction, so the read-only details are filled in here.
			StringBuilder Details = new StringBuilder();
			foreach (KeyValuePair<string, string> Field in GetFields())
			{
				if (Field.Key != "Summary" && Field.Key != "Description")
				{
					Details.Append(Field.Key).Append(": ").Append(Field.Value).Append("\r\n");
				}
			}
			DetailsBox.Text = Details.ToString();
			base.OnLoad(e);
		}

		private void OnOk(object Sender, EventArgs e)
		{
			List<string> Files = LogFiles == null ? new List<string>() : new List<string>(LogFiles);
			Files.Add(DumpFile);
			try
			{
				BugTracker.Submit(GetFields(), Files);
			}
			catch (Exception Ex)
			{
				MessageBox.Show(this, "The bug report could not be submitted:\n" + Ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
