using System;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The main window: the menu bar, the toolbars, the window area (documents and tool windows
	/// as tabs) and the status bar.
	/// </summary>
	public class StudioMainForm : Form, IStatusBar
	{
		private readonly StatusStrip statusStrip = new StatusStrip();
		private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

		public StudioMainForm()
		{
			Width = 1024;
			Height = 768;
			StartPosition = FormStartPosition.CenterScreen;
			MenuStrip = new MenuStrip();
			ToolbarPanel = new ToolStripPanel { Dock = DockStyle.Top };
			Windows = new TabControl { Dock = DockStyle.Fill };
			statusStrip.Items.Add(statusText);
			Controls.Add(Windows);
			Controls.Add(ToolbarPanel);
			Controls.Add(MenuStrip);
			Controls.Add(statusStrip);
			MainMenuStrip = MenuStrip;
		}

		public MenuStrip MenuStrip { get; private set; }
		public ToolStripPanel ToolbarPanel { get; private set; }
		public TabControl Windows { get; private set; }

		public void SetText(string text)
		{
			SetText(text, false);
		}

		public void SetText(string text, bool highlight)
		{
			statusText.Text = text;
			statusText.Font = new System.Drawing.Font(statusStrip.Font, highlight ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
		}

		/// <summary>
		/// Closing the program closes its documents first; modified ones are saved when the user
		/// says so.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			IDocumentService documents = ServiceManager.Documents;
			if (documents != null) {
				var open = documents.Cast<IDocument>().ToList();
				bool save = open.Any(d => d.Modified) && ServiceManager.Messages.AskQuestion(this, ShellSR.SaveChangesQuestion);
				documents.CloseDocuments(open, save ? SaveOptions.None : SaveOptions.DontSave);
			}
			base.OnFormClosed(e);
		}
	}
}
