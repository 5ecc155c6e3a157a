/*
 * A start-page tile that shows an image with a caption, and optionally a description, a
 * recent-files list and a row of buttons under that list. A click on the control, image, caption
 * or description runs the given command through ServiceManager.Commands inside a wait indicator;
 * right-clicks are ignored. Hovering over any part gives the caption the selected color and puts
 * the image in its hot state, unless the tile is selected. AdjustControls computes the layout and
 * runs again when the caption font, the alignment or the image size changes. AssignRecentList
 * subscribes to the provider's ListChanged, which reloads the list, and AddRecentButton needs an
 * earlier call to it with withButtons set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.Shell;
using Devart.Shell.Utils;
using SourceFiles;

namespace Devart.SytaTor.StartPage
{
	internal sealed class CommandPictureBox : UserControl
	{
		/// <summary>
		/// Used with Image alignment as the caption's offset below the image top.
		/// </summary>
		private const int topCaptionIndent = 3;

		private const int descriptionIndent = 3;

		/// <summary>
		/// Gap above the recent list, and the extra width of the column in Bottom alignment.
		/// </summary>
		private const int recentIndent = 10;

		private const int buttonsPanelIndent = 3;

		/// <summary>
		/// Horizontal gap between buttons added by AddRecentButton.
		/// </summary>
		private const int recentButtonIndent = 5;

		internal static Color DefaultLabelColor = Color.FromArgb(102, 102, 102);

		internal static Color DefaultLabelSelectedColor = Color.FromArgb(0, 113, 188);

		private HyperPictureBox pictureBox;

		private LabelControl lbCaption;

		private LabelControl lbDescription;

		private ICommand command;

		private ImageListBoxControl recentItems;

		private ToolTipController recItemsToolTipController;

		private IRecentFileProvider recentFileProvider;

		private string recentExtensionFilter;

		private int recentItemImageIndex;

		private TransparentPictureBox buttonsPanel;

		private CaptionAlignment captionAlignment;

		private Font captionFont;

		private Color labelForeColor;

		private Color labelSelectedForeColor;

		private bool isSelected;

		/// <summary>
		/// Layout reads this field, not lbDescription.Visible; the CaptionAlignment setter can hide
		/// the label without clearing this flag.
		/// </summary>
		private bool descriptionVisible;

		public int Position { get; set; }

		public string Description
		{
			get { return lbDescription.Text; }
			set { lbDescription.Text = value; }
		}

		public Color DescriptionForeColor
		{
			get { return lbDescription.ForeColor; }
			set { lbDescription.ForeColor = value; }
		}

		/// <summary>
		/// Null until AssignRecentList creates the list, and setting it before then does nothing;
		/// setting null removes the border instead of changing its color.
		/// </summary>
		public Color? RecentListBorderColor
		{
			get
			{
				if (recentItems != null)
					return recentItems.Appearance.BorderColor;
				return null;
			}
			set
			{
				if (recentItems != null)
				{
					if (value.HasValue)
					{
						recentItems.Appearance.BorderColor = value.Value;
						recentItems.BorderStyle = BorderStyles.Simple;
					}
					else
						recentItems.BorderStyle = BorderStyles.NoBorder;
				}
			}
		}

		public bool DescriptionVisible
		{
			get
			{
				return descriptionVisible;
			}
			set
			{
				// Under other alignments the assignment is dropped, and neither branch runs the
				// layout again.
				if (CaptionAlignment == CaptionAlignment.Left
					|| CaptionAlignment == CaptionAlignment.Image)
				{
					descriptionVisible = value;
					lbDescription.Visible = value;
				}
			}
		}

		public int PrefferedWidth { get; set; }

		/// <summary>
		/// Setting a size turns off auto-sizing so the caption keeps that size, but the layout is
		/// not computed again.
		/// </summary>
		public Size LabelSize
		{
			get
			{
				return lbCaption.Size;
			}
			set
			{
				lbCaption.AutoSize = false;
				lbCaption.Size = value;
			}
		}

		public Font LabelFont
		{
			get
			{
				return lbCaption.Font;
			}
			set
			{
				captionFont = value;
				lbCaption.Font = value;

				AdjustControls();
			}
		}

		public Color LabelForeColor
		{
			get
			{
				return labelForeColor;
			}
			set
			{
				labelForeColor = value;
				lbCaption.ForeColor = value;
			}
		}

		/// <summary>
		/// Only stored here; OnMouseEnter applies it to the caption on hover.
		/// </summary>
		public Color LabelSelectedForeColor
		{
			get
			{
				return labelSelectedForeColor;
			}
			set
			{
				labelSelectedForeColor = value;
			}
		}

		/// <summary>
		/// While this is true, the hover handlers leave the caption color and image state as they
		/// are.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
				pictureBox.IsSelected = isSelected;
			}
		}

		/// <summary>
		/// Null when no recent list exists or nothing is selected.
		/// </summary>
		public SourceFile SelectedRecentItem
		{
			get
			{
				if (recentItems == null)
					return null;
				return recentItems.SelectedValue as SourceFile;
			}
		}

		public CaptionAlignment CaptionAlignment
		{
			get
			{
				return captionAlignment;
			}
			set
			{
				captionAlignment = value;

				// ImageCenter makes the caption a child of the image so it sits on top of it;
				// other values give it back to this control, behind the other children.
				if (value == CaptionAlignment.ImageCenter)
					lbCaption.Parent = pictureBox;
				else
				{
					lbCaption.Parent = this;
					lbCaption.SendToBack();
				}

				// Alignments other than Left and Image hide the description and center the caption
				// text.
				if (value != CaptionAlignment.Left
					&& value != CaptionAlignment.Image)
				{
					lbDescription.Visible = false;
					lbCaption.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
				}
				else
					lbCaption.Appearance.TextOptions.HAlignment = HorzAlignment.Near;

				AdjustControls();
			}
		}

		/// <summary>
		/// Adds the handler to the tile and all three child controls, so a click anywhere on the
		/// tile raises it; the sender is the control that was clicked.
		/// </summary>
		public event EventHandler CommandClick
		{
			add
			{
				Click += value;
				pictureBox.Click += value;
				lbCaption.Click += value;
				lbDescription.Click += value;
			}
			remove
			{
				Click -= value;
				pictureBox.Click -= value;
				lbCaption.Click -= value;
				lbDescription.Click -= value;
			}
		}

		public CommandPictureBox(ICommand command, string caption, int position, Image image, Image hotImage)
		{
			DoubleBuffered = true;
			this.command = command;
			this.Position = position;
			this.captionAlignment = CaptionAlignment.Left;

			this.SuspendLayout();

			pictureBox = new HyperPictureBox
			{
				Width = 16,
				Height = 16,
				Image = image,
				HotImage = hotImage,
				Left = 0,
				Top = 0,
				BackColor = Color.Transparent
			};

			pictureBox.Changed += pictureBox_Changed;
			pictureBox.MouseEnter += lbCaption_MouseEnter;
			pictureBox.MouseLeave += lbCaption_MouseLeave;
			this.Controls.Add(pictureBox);

			lbCaption = new LabelControl
			{
				AutoSize = true,
				ForeColor = DefaultLabelColor,
				Left = pictureBox.Right,
				Top = 0
			};

			// Ampersands are removed from the caption; a null or empty caption falls back to the
			// command's text.
			if (caption != null)
				lbCaption.Text = caption.Replace("&", "");

			lbCaption.MouseEnter += lbCaption_MouseEnter;
			lbCaption.MouseLeave += lbCaption_MouseLeave;
			this.Controls.Add(lbCaption);

			lbDescription = new LabelControl
			{
				AutoSizeMode = LabelAutoSizeMode.Default,
				ForeColor = DefaultLabelColor,
				Font = VisualStyleConstants.FontUI,
				Left = lbCaption.Left,
				Top = lbCaption.Bottom + descriptionIndent,
				Visible = false
			};

			lbDescription.MouseEnter += lbCaption_MouseEnter;
			lbDescription.MouseLeave += lbCaption_MouseLeave;
			this.Controls.Add(lbDescription);

			// The constructor calls AdjustControls only inside this branch, so without a command
			// the children keep their starting positions here.
			if (command != null)
			{
				if (string.IsNullOrEmpty(caption))
					lbCaption.Text = command.Text.Replace("&", "");
				if (pictureBox.Image == null)
					pictureBox.Image = command.Image;

				AdjustControls();
			}
			AutoSize = true;
			// Going through CommandClick attaches commandLink_Click to all four click sources.
			CommandClick += commandLink_Click;

			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing stops the provider from calling LoadRecentList on a disposed control.
			if (disposing && recentFileProvider != null)
				recentFileProvider.ListChanged -= recentFileProvider_ListChanged;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Buttons start disabled; the list's selection handler enables them while an item is
		/// selected.
		/// </summary>
		internal void AddRecentButton(string caption, int imageId, EventHandler onClickHandler)
		{
			if (buttonsPanel == null)
				throw new InvalidOperationException("buttonsPanel == null");

			// Each new button goes to the right of the rightmost existing one, 5 pixels apart;
			// e.g. a last button ending at x=75 puts the next one at x=80, and the first one at
			// x=0.
			int left = 0;
			foreach (Control control in buttonsPanel.Controls)
				left = Math.Max(control.Right, left);
			if (left > 0)
				left += recentButtonIndent;

			SimpleButton button = new SimpleButton();
			button.Left = left;
			button.Top = 0;
			button.TabStop = false;
			button.Enabled = false;
			button.Text = caption.Replace("&", "");
			// A negative id means the button has no image.
			if (imageId > -1)
			{
				button.ImageList = ServiceManager.Images.ImageList;
				button.ImageIndex = ServiceManager.Images.GetImageIndex(imageId);
			}

			// With no handler, the button opens the selected recent file through the provider.
			if (onClickHandler != null)
				button.Click += onClickHandler;
			else
				button.Click += delegate(object sender, EventArgs e)
				{
					recentFileProvider.OpenRecentFile(SelectedRecentItem.Path, null);
				};

			buttonsPanel.Controls.Add(button);
		}

		internal void AdjustControls()
		{
			int labelWidth;
			// Bottom centers image and caption in a column 10 pixels wider than the wider of the
			// two; e.g. a 32-pixel image and a 60-pixel caption give a width of 70, image left 19
			// and caption left 5.
			if (captionAlignment == CaptionAlignment.Bottom)
			{
				labelWidth = Math.Max(pictureBox.Width, lbCaption.Width) + recentIndent;
				pictureBox.Left = (labelWidth - pictureBox.Width) / 2;
				lbCaption.Left = (labelWidth - lbCaption.Width) / 2;
				lbCaption.Top = pictureBox.Bottom;
				Height = lbCaption.Bottom;
				Width = labelWidth;
			}
			else if (captionAlignment == CaptionAlignment.ImageCenter)
			{
				lbCaption.Left = (pictureBox.Width - lbCaption.Width) / 2;
				lbCaption.Top = (pictureBox.Height - lbCaption.Height) / 2;
			}
			else
			{
				// Left and Image put the caption 4 pixels right of the image; Image aligns it near
				// the image top, Left centers it vertically, and the description follows 3 pixels
				// below at a fixed width of 340.
				lbCaption.Left = pictureBox.Right + 4;
				if (captionAlignment == CaptionAlignment.Image)
					lbCaption.Top = pictureBox.Top + topCaptionIndent;
				else
					lbCaption.Top = (pictureBox.Height - lbCaption.Height) / 2;

				lbDescription.Top = lbCaption.Bottom + descriptionIndent;
				lbDescription.Left = lbCaption.Left;
				lbDescription.Width = 340;
				lbDescription.AutoEllipsis = false;
			}

			// Bottom has already set Height and Width above.
			if (captionAlignment == CaptionAlignment.Bottom)
				return;

			int width = 0;

			// The list starts 10 pixels below the description, if visible, or else below the
			// caption, and its buttons panel follows 3 pixels below with the same width.
			if (recentItems != null)
			{
				int recentListTop = DescriptionVisible ? lbDescription.Bottom : lbCaption.Bottom;

				recentItems.Location = new Point(lbCaption.Left, recentListTop + recentIndent);
				// The list is at most 200 pixels wide and narrower when the parent leaves less
				// room to the right of the caption.
				if (Parent != null)
					recentItems.Width = Math.Min(Parent.Width - lbCaption.Left, 200);

				if (buttonsPanel != null)
				{
					buttonsPanel.Location = new Point(recentItems.Left, recentItems.Bottom + buttonsPanelIndent);
					buttonsPanel.Width = recentItems.Width;
				}

				int h = recentItems.Bottom;
				if (buttonsPanel != null)
					h = buttonsPanel.Bottom;

				Height = Math.Max(pictureBox.Height, h);
				width = pictureBox.Width + recentItems.Width;
			}
			else
			{
				int h = Math.Max(pictureBox.Height, lbCaption.Height);
				if (DescriptionVisible)
					Height = Math.Max(h, lbDescription.Bottom);
				else
					Height = h;

				width = pictureBox.Width;
				if (captionAlignment != CaptionAlignment.ImageCenter)
					width += lbCaption.Width;
			}
			// A visible description can widen the tile to its right edge.
			if (DescriptionVisible)
				width = Math.Max(width, lbDescription.Right);
			Width = width;
		}

		/// <summary>
		/// Each non-null call creates a new list, tooltip controller and, with withButtons, a
		/// buttons panel, then loads the items; the layout is not computed again here.
		/// </summary>
		internal void AssignRecentList(IRecentFileProvider recentFileProvider,
			string extensionFilter, int recentItemImageId, bool withButtons)
		{
			// A null provider leaves any list created by an earlier call in place and only clears
			// the provider reference and its subscription.
			if (recentFileProvider != null)
			{
				this.recentFileProvider = recentFileProvider;
				this.recentExtensionFilter = extensionFilter;
				this.recentItemImageIndex = ServiceManager.Images.GetImageIndex(recentItemImageId);

				recentFileProvider.ListChanged += recentFileProvider_ListChanged;

				recItemsToolTipController = new ToolTipController();
				// Shows the full path of the item under the mouse, and no tooltip when the mouse
				// is outside every item.
				recItemsToolTipController.GetActiveObjectInfo += delegate(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
				{
					if (e.SelectedControl != recentItems)
						return;

					int itemIndex = recentItems.IndexFromPoint(e.ControlMousePosition);
					if (itemIndex < 0)
						return;

					ListBoxItem item = recentItems.GetItem(itemIndex) as ListBoxItem;
					string text = item == null ? null : ((SourceFile)item.Value).Path;
					e.Info = new ToolTipControlInfo(item, text);
				};

				recentItems = new ImageListBoxControl();
				// An empty list draws StudioSR.NoRecentFiles at its top-left corner instead of
				// items.
				recentItems.Paint += delegate(object sender, PaintEventArgs e)
				{
					using (Brush textBrush = new SolidBrush(recentItems.ForeColor))
						if (!recentItems.IsDisposed && recentItems.Items.Count == 0)
							e.Graphics.DrawString(StudioSR.NoRecentFiles, recentItems.Font, textBrush, 2, 2);
				};
				recentItems.TabStop = false;
				if (recentItemImageIndex > -1)
					recentItems.ImageList = ServiceManager.Images.ImageList;
				// Enables every panel button only while an item is selected.
				recentItems.SelectedValueChanged += delegate(object sender, EventArgs e)
				{
					SourceFile selItem = SelectedRecentItem;
					if (buttonsPanel != null)
						foreach (SimpleButton button in buttonsPanel.Controls)
							button.Enabled = selItem != null;
				};

				recentItems.ToolTipController = recItemsToolTipController;
				// A double-click on an item opens that file through the provider.
				recentItems.DoubleClick += delegate(object sender, EventArgs e)
				{
					SourceFile item = SelectedRecentItem;
					if (item != null)
						recentFileProvider.OpenRecentFile(item.Path, null);
				};
				// Starting size; AdjustControls later sets the width.
				recentItems.Size = new Size(100, 60);
				this.Controls.Add(recentItems);

				if (withButtons)
				{
					buttonsPanel = new TransparentPictureBox();
					buttonsPanel.Size = new Size(25, 30);
					buttonsPanel.Visible = withButtons;
					this.Controls.Add(buttonsPanel);
				}

				LoadRecentList();
			}
			else
			{
				if (this.recentFileProvider != null)
					this.recentFileProvider.ListChanged -= recentFileProvider_ListChanged;
				this.recentFileProvider = null;
			}
		}

		private void LoadRecentList()
		{
			recentItems.Items.Clear();
			// Keeps only files whose extension matches the filter without regard to case, or all
			// files when the filter is null; e.g. ".sql" keeps "a.SQL" and drops "a.txt".
			foreach (string s in recentFileProvider.RecentFiles)
				if (recentExtensionFilter == null || string.Compare(Path.GetExtension(s), recentExtensionFilter, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					SourceFile item = new SourceFile(s, true);
					recentItems.Items.Add(item, recentItemImageIndex);
				}
			// The selection is reset to none after each reload.
			recentItems.SelectedIndex = -1;
		}

		/// <summary>
		/// Hovering over the child controls also ends up here, through the forwarding handlers
		/// below.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			Cursor = Cursors.Hand;
			lbCaption.Cursor = Cursors.Hand;
			lbDescription.Cursor = Cursors.Hand;
			if (!IsSelected)
			{
				lbCaption.ForeColor = LabelSelectedForeColor;

				pictureBox.ChangeState(true);
			}
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Cursor = Cursors.Default;
			lbCaption.Cursor = Cursors.Default;
			lbDescription.Cursor = Cursors.Default;
			if (!IsSelected)
			{
				lbCaption.ForeColor = LabelForeColor;
				pictureBox.ChangeState(false);
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Runs the layout again only when the image size changes.
		/// </summary>
		private void pictureBox_Changed(object sender, PictureBoxChangedEventArgs e)
		{
			if (e.Properties == PictureBoxProperties.Size)
				AdjustControls();
		}

		/// <summary>
		/// Right-clicks are ignored, but non-mouse click arguments still run the command; the wait
		/// indicator is stopped even if the command throws.
		/// </summary>
		private void commandLink_Click(object sender, EventArgs e)
		{
			var args = e as MouseEventArgs;
			if (args != null && args.Button == MouseButtons.Right)
				return;

			if (command != null)
			{
				ServiceManager.Wait.Start();
				try
				{
					ServiceManager.Commands.InvokeCommand(command, null);
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		/// <summary>
		/// In WinForms, moving onto a child raises MouseLeave on the tile; forwarding the child's
		/// MouseEnter puts the hover state back.
		/// </summary>
		private void lbCaption_MouseEnter(object sender, EventArgs e)
		{
			OnMouseEnter(e);
		}

		private void lbCaption_MouseLeave(object sender, EventArgs e)
		{
			OnMouseLeave(e);
		}

		/// <summary>
		/// Rebuilds the items whenever the provider reports a change.
		/// </summary>
		private void recentFileProvider_ListChanged(object sender, EventArgs e)
		{
			LoadRecentList();
		}
	}
}
