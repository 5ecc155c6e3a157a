/*
 * Wraps MessageBox calls with the caption given to the constructor, and builds a modal form at run
 * time for messages whose buttons are given as text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Shows the program's messages in message boxes; a message with its own buttons gets a small
	/// dialog that returns the index of the button chosen.
	/// </summary>
	public class MessageService : IMessageService
	{
		private readonly string caption;

		public MessageService(string caption)
		{
			this.caption = caption;
		}

		public void ShowError(IWin32Window owner, string text, params object[] args)
		{
			// The text is formatted only when arguments are given, so a message that contains
			// braces but has no arguments is shown as it is.
			if (args != null && args.Length > 0)
				text = string.Format(text, args);
			MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowWarning(IWin32Window owner, string text)
		{
			MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public bool AskQuestion(IWin32Window owner, string text)
		{
			return MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		public int ShowCustomMessage(IWin32Window owner, string text, string caption, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
			return ShowCustomMessage(owner, text, caption, null, buttons, defaultButton, cancelButton, icon);
		}

		public int ShowCustomMessage(IWin32Window owner, string text, string caption, string helpKeyword, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
			using (var form = new Form()) {
				form.Text = caption ?? this.caption;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
				form.AutoSize = true;
				form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
				// The label wraps at 480 pixels of width, and a maximum height of 0 leaves its
				// height unbounded.
				layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(480, 0) });
				var row = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
				// The result starts as cancelButton, so closing the dialog by its close box
				// returns that value as passed, for example -1 when no button has index -1.
				int result = cancelButton;
				for (int i = 0; i < buttons.Length; i++) {
					// Each button's handler captures its own copy of the loop index. A button
					// whose index matches neither defaultButton nor cancelButton answers to
					// neither Enter nor Escape.
					int index = i;
					var button = new Button { Text = buttons[i], AutoSize = true };
					button.Click += (s, e) => { result = index; form.Close(); };
					row.Controls.Add(button);
					if (i == defaultButton)
						form.AcceptButton = button;
					if (i == cancelButton)
						form.CancelButton = button;
				}
				layout.Controls.Add(row);
				form.Controls.Add(layout);
				form.ShowDialog(owner);
				return result;
			}
		}
	}
}
