/*
 * Holds a file as plain text in a multiline TextBox subclass, which is the document's only view.
 * The file is read and written with the encoding detected at load, and the control keeps its own
 * modified flag, which Load and Save reset.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell.Utils;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// A file shown as plain text; the shell's default document.
	/// </summary>
	public class TextDocument : Document
	{
		public const string TextView = "Text";
		private readonly TextViewControl text = new TextViewControl();
		/// <summary>
		/// Used for documents that were never loaded: UTF-8 without a byte order mark.
		/// </summary>
		private Encoding encoding = new UTF8Encoding(false);

		public TextDocument(string moniker)
			: base(null, null, new DocumentView(TextView, TextView, null, null, -1))
		{
			Views[TextView].Control = text;
			text.Document = this;
			FileName = moniker;
			Name = Path.GetFileName(moniker);
		}

		public override void Load(string moniker)
		{
			encoding = FileUtils.GetFileEncoding(moniker);
			text.Text = File.ReadAllText(moniker, encoding);
			// Assigning Text raises OnTextChanged, which marks the text modified, so the flag is
			// cleared afterwards.
			text.SetUnmodified();
			IsNew = false;
		}

		public override void Save()
		{
			Save(FileName, 0, false);
		}

		public override void Save(string targetFilePath, int formatIndex, bool saveCopy)
		{
			File.WriteAllText(targetFilePath, text.Text, encoding);
			// A save-copy writes the file but keeps the current FileName and leaves the modified
			// state unchanged.
			if (!saveCopy) {
				FileName = targetFilePath;
				text.SetUnmodified();
				base.Save();
			}
		}

		private class TextViewControl : TextBox, IDocumentViewControl
		{
			private bool modified;

			public TextViewControl()
			{
				Multiline = true;
				ScrollBars = ScrollBars.Both;
				WordWrap = false;
			}

			public IDocument Document { private get; set; }

			/// <summary>
			/// This hides TextBoxBase.Modified and reports only the flag kept by OnTextChanged and
			/// SetUnmodified.
			/// </summary>
			public new bool Modified
			{
				get { return modified; }
			}

			public bool HasDataToSerialize
			{
				get { return false; }
			}

			public event EventHandler Changed;

			public void SetUnmodified()
			{
				modified = false;
			}

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged(e);
				modified = true;
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}

			public void SaveToXml(XmlWriter writer, bool saveCopy)
			{
			}

			public void LoadFromXml(XmlReader reader)
			{
			}
		}
	}
}
