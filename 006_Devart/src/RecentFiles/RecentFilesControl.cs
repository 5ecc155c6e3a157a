/*
 * Shows a clickable tile with an icon and a caption, and optionally a detail line. Once Initialize
 * is given a provider, it also shows a recent-file list filtered by extension, with an optional
 * row of buttons under it. A click on the control or on any of its labels runs the attached
 * command through the service manager, inside a wait indicator. Mouse enter and leave on any child
 * swap the caption color and the image unless hover is suppressed. UpdateLayout places the
 * children for the current layout mode and resizes the control; setters call it again. The list is
 * rebuilt on the provider's ListChanged, and Dispose unsubscribes from it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace RecentFiles
{
	internal sealed class RecentFilesControl : UserControl
	{
		private HoverImageButton imageLabel;
		private LabelControl textLabel;
		private LabelControl detailsText;
		private ICommand command;
		private ImageListBoxControl recentLocationsList;
		private ToolTipController toolTipController;
		private IRecentFileProvider recentFileProvider;
		/// <summary>
		/// Compared case-insensitively with Path.GetExtension, so it must include the leading dot
		/// (".txt" matches "a.TXT"); null lets every path through.
		/// </summary>
		private string recentFilter = null;
		/// <summary>
		/// Already mapped through GetImageIndex in Initialize; a value of -1 or less leaves the
		/// list without an image list.
		/// </summary>
		private int recentImageIndex;
		private ButtonPanel buttonsPanel;
		private LayoutMode layoutMode;
		private Font fontSize;
		private Color normalColor;
		private Color hoverColor;
		/// <summary>
		/// Backs SuppressHover; when true, mouse enter and leave change the cursor but leave the
		/// caption color and the image alone.
		/// </summary>
		private bool hoverTitle;
		private bool showDetailsText;
		/// <summary>
		/// Backs SortOrder; the constructor stores its parameter of the same name through that
		/// property.
		/// </summary>
		private int snapshotIndex = 0;
		private int gap;
		internal static Color DefaultTextColor = Color.FromArgb(102, 102, 102);
		internal static Color AccentColor = Color.FromArgb(0, 113, 188); 

		/// <summary>
		/// A non-null bigText becomes the caption with every '&amp;' removed, so "&amp;Open" shows
		/// "Open". A null or empty caption, or a null image, falls back to the command's Text and
		/// Image.
		/// </summary>
		public RecentFilesControl(ICommand _command, string bigText, int snapshotIndex, Image img, Image alternateImage) 
		{
			this.DoubleBuffered = true;
			
			command = _command;

			this.SortOrder = snapshotIndex;

			this.layoutMode = LayoutMode.FullReverse;

			// Layout is suspended while the children are added, then resumed without a pass, and a
			// single PerformLayout runs at the end.
			this.SuspendLayout();

			Color textColor = DefaultTextColor;

			this.imageLabel = new HoverImageButton();
			imageLabel.Width = 16;
			imageLabel.Height = 16;
			
			imageLabel.DefaultImage = img;
			imageLabel.AlternateImage = alternateImage;
			
			this.imageLabel.Left = 0;
			this.imageLabel.Top = 0;
			this.imageLabel.BackColor = Color.Transparent;
			// Each child forwards enter and leave to this control's overrides, so hovering over
			// any part restyles the whole tile.
			this.imageLabel.MouseOverChanged += new EventHandler<PropertyChangeEventArgs>(imageLabel_MouseOverChanged);
			this.imageLabel.MouseEnter += new EventHandler(OnMouseEnter);
			this.imageLabel.MouseLeave += new EventHandler(OnMouseLeave);
			Controls.Add(imageLabel);
			
			textLabel = new LabelControl();
			textLabel.AutoSize = true;
			textLabel.ForeColor = textColor;
			textLabel.Left =imageLabel.Right;
			textLabel.Top = 0;
			if (bigText != null)
			{
				textLabel.Text = bigText.Replace("&", "");
			}
			textLabel.MouseEnter += new EventHandler(OnMouseEnter);
			textLabel.MouseLeave += new EventHandler(OnMouseLeave);
			Controls.Add(textLabel);

			detailsText = new LabelControl();
			detailsText.AutoSizeMode = LabelAutoSizeMode.Vertical;
			detailsText.ForeColor = textColor;
			detailsText.Font = VisualStyleConstants.FontUI;
            detailsText.Left = textLabel.Left;
			detailsText.Top = textLabel.Bottom + 3;
			detailsText.Visible = false;
			detailsText.MouseEnter += new EventHandler(OnMouseEnter);
			detailsText.MouseLeave += new EventHandler(OnMouseLeave);
			Controls.Add(detailsText);

			// UpdateLayout runs here only when a command exists; without one, the children keep
			// the positions set above until a setter triggers layout.
			if (_command != null)
			{
				if (string.IsNullOrEmpty(bigText))
				{
					textLabel.Text = _command.Text.Replace("&", "");
				}
				if (imageLabel.DefaultImage == null)
				{
					imageLabel.DefaultImage = _command.Image;
				}
				UpdateLayout();
			}

			this.AutoSize = true;

			// Going through Clicked wires the handler to the control and to all three labels, so a
			// click anywhere runs the command.
			this.Clicked += new EventHandler(StartButton_Click);

			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The provider holds a delegate to this control; without the unsubscribe, ListChanged
		/// would still reach RefreshRecentLocations after disposal. A new delegate for the same
		/// method and target removes the existing subscription.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (recentFileProvider != null)
				{
					recentFileProvider.ListChanged -= new EventHandler(recentFileProvider_ListChanged);
				}
			}
			base.Dispose(disposing);
		}

		public int SortOrder
		{
			get
			{
				return snapshotIndex;
			}
			set
			{
				snapshotIndex = value;
			}
		}

		public string DetailText
		{
			get
			{
				return detailsText.Text;
			}
			set
			{
				detailsText.Text = value;
			}
		}

		public Color DetailColor
		{
			get
			{
				return detailsText.ForeColor;
			}
			set
			{
				detailsText.ForeColor = value;
			}
		}

		/// <summary>
		/// Before Initialize, the getter returns null and the setter does nothing. A color switches
		/// to a simple border; null goes back to the default style without clearing the stored
		/// color.
		/// </summary>
		public Color? ListBorderColor
		{
			get
			{
				if (recentLocationsList != null)
				{
					return recentLocationsList.Appearance.BorderColor;
				}
				return null;
			}
			set
			{
				if (recentLocationsList != null)
				{
					if (value != null)
					{
						recentLocationsList.Appearance.BorderColor = value.Value;
						recentLocationsList.BorderStyle = BorderStyles.Simple;
					}
					else
					{
						recentLocationsList.BorderStyle = BorderStyles.Default;
					}
				}
			}
		}

		/// <summary>
		/// Only the Full and FullReverse layouts accept a change; in other modes the assignment is
		/// ignored, so set Layout first. The setter does not run UpdateLayout.
		/// </summary>
		public bool DetailVisible
		{
			get
			{
				return showDetailsText;
			}
			set
			{
				if (Layout == LayoutMode.FullReverse || Layout == LayoutMode.Full)
				{
					showDetailsText = value;
					detailsText.Visible = showDetailsText;
				}
			}
		}

		public int Gap
		{
			get
			{
				return gap;
			}
			set
			{
				gap = value;
			}
		}

		/// <summary>
		/// Setting a size turns auto-size off, so later caption text no longer resizes the label.
		/// </summary>
		public Size CaptionSize
		{
			get
			{
				return this.textLabel.Size;
			}
			set
			{
				this.textLabel.AutoSize = false;
				this.textLabel.Size = value;
			}
		}
		/// <summary>
		/// Relayout is needed because the caption's auto-sized bounds depend on the font.
		/// </summary>
		public Font CaptionFont
		{
			get
			{
				return this.textLabel.Font;
			}
			set
			{
				this.fontSize = value;
				this.textLabel.Font = value;
				UpdateLayout();
			}
		}

		/// <summary>
		/// Applied at once and restored on mouse leave; HoverColor is applied only on mouse enter.
		/// </summary>
		public Color NormalColor
		{
			get
			{
				return this.normalColor;
			}
			set
			{
				this.normalColor = value;
				this.textLabel.ForeColor = value;
			}
		}

		public Color HoverColor
		{
			get
			{
				return this.hoverColor;
			}
			set
			{
				this.hoverColor = value;
			}
		}

		public bool SuppressHover
		{
			get
			{
				return this.hoverTitle;
			}
			set
			{
				this.hoverTitle = value;
				imageLabel.SetHoverSuppressed(this.hoverTitle);
			}
		}

        /// <summary>
        /// Null before Initialize and when nothing is selected; the list's values are
        /// RecentFileItem instances.
        /// </summary>
        public RecentFileItem SelectedItem
        {
            get
            {
                if (this.recentLocationsList == null)
                {
                    return null;
                }
                return this.recentLocationsList.SelectedValue as RecentFileItem;
            }
        }

        /// <summary>
        /// Hides the inherited Control.Layout member. In anotherOpac mode the caption is reparented
        /// onto the image button, so it draws over the icon. Other modes put it back on this
        /// control, behind the other children. Modes other than Full and FullReverse hide the
        /// detail text and center the caption.
        /// </summary>
        public new LayoutMode Layout
		{
			get
			{
				return layoutMode;
			}
			set
			{
				this.layoutMode = value;

				if (value == LayoutMode.anotherOpac)
				{
					this.textLabel.Parent = this.imageLabel;
				}
				else
				{
					this.textLabel.Parent = this;
					this.textLabel.SendToBack();
				}
				if (!(value == LayoutMode.FullReverse || value == LayoutMode.Full))
				{
					this.detailsText.Visible = false;
					this.textLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
				} 
				else
				{
					this.textLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
				}
				UpdateLayout();
			}
		}

		public event EventHandler Clicked
		{
			add
			{
				this.Click += value;
				this.imageLabel.Click += value;
				this.textLabel.Click += value;
				this.detailsText.Click += value;
			}
			remove
			{
				this.Click -= value;
				this.imageLabel.Click -= value;
				this.textLabel.Click -= value;
				this.detailsText.Click -= value;
			}
		}

		/// <summary>
		/// Requires Initialize with showButtons true, otherwise it throws. Buttons go left to
		/// right, 5 pixels after the rightmost one: the first at 0, and if that one ends at 75 the
		/// next starts at 80. Buttons start disabled until a list item is selected. Without a
		/// handler, a button opens the selected recent file.
		/// </summary>
		internal void AddButton(string text, int imageIndex, EventHandler handler)
		{
			if (buttonsPanel == null)
			{
				throw new InvalidOperationException("buttonsPanel == null");
			}
			int left = 0;
			foreach (Control control in buttonsPanel.Controls)
			{
				left = Math.Max(control.Right, left);
			}
			if (left > 0)
			{
				left += 5;
			}
			SimpleButton button = new SimpleButton();
			button.Left = left;
			button.Top = 0;
			button.TabStop = false;
			button.Enabled = false;
			button.Text = text.Replace("&", "");
			// The index is mapped through the image service; a negative value means the button has
			// no image.
			if (imageIndex > -1)
			{
				button.ImageList = ServiceManager.Images.ImageList;
				button.ImageIndex = ServiceManager.Images.GetImageIndex(imageIndex);
			}
			if (handler != null)
			{
				button.Click += handler;
			}
			else
			{
				button.Click += new EventHandler(OpenButton);
			}
			buttonsPanel.Controls.Add(button);
		}
		
		/// <summary>
		/// FullTable stacks the image over the caption, both centered in the wider of the two plus
		/// 10. For an image 16 wide and a caption 60 wide, w=70, the image's left is 27 and the
		/// caption's left is 5. It returns early, skipping list and detail sizing.
		/// </summary>
		internal void UpdateLayout()
		{
			int visLeft = 0;
			switch (layoutMode)
			{
                case LayoutMode.FullTable:
                    {
                        int w = Math.Max(imageLabel.Width, textLabel.Width) + 10;
                        imageLabel.Left = (w - imageLabel.Width) / 2;
                        textLabel.Left = (w - textLabel.Width) / 2;
                        textLabel.Top = imageLabel.Bottom;
                        Height = textLabel.Bottom;
                        Width = w;
                        return;
                    }
				// These coordinates are relative to the image button, the caption's parent in this
				// mode, so the caption is centered on the icon.
				case LayoutMode.anotherOpac:
					textLabel.Left = (imageLabel.Width - textLabel.Width) / 2;
					textLabel.Top = (imageLabel.Height - textLabel.Height) / 2;
					break;
				// The caption sits 4 pixels right of the image. Full puts it 3 pixels below the
				// image's top; other modes center it vertically on the image. The detail text sits
				// 3 pixels under the caption, 340 pixels wide.
				default:
					textLabel.Left = imageLabel.Right + 4;
					if (layoutMode == LayoutMode.Full)
					{
						textLabel.Top = imageLabel.Top + 3;
					}
					else
					{
						textLabel.Top = (imageLabel.Height - textLabel.Height) / 2;
					}
					detailsText.Top = textLabel.Bottom + 3;
					detailsText.Top = textLabel.Bottom + 3;
					detailsText.Left = textLabel.Left;
					detailsText.Width = 340;
					detailsText.AutoEllipsis = false;

					break;
			}

			visLeft = 0;
			// The list starts 10 pixels below the detail text when it is shown, otherwise below
			// the caption. Its width is the parent's width minus the caption's left, capped at
			// 200: for a parent 150 wide and a caption at 20, that is 130. The height covers the
			// image or the lowest of the list and the button panel.
			if (recentLocationsList != null)
			{
				int y = this.DetailVisible ? detailsText.Bottom : textLabel.Bottom;
				recentLocationsList.Location = new Point(textLabel.Left, y + 10);
				if (this.Parent != null)
				{
					recentLocationsList.Width = Math.Min(this.Parent.Width - textLabel.Left, 200);
				}

				if (buttonsPanel != null)
				{
					buttonsPanel.Location = new Point(recentLocationsList.Left, recentLocationsList.Bottom + 3);
					buttonsPanel.Width = recentLocationsList.Width;
				}

				int bottom = recentLocationsList.Bottom;
				if (buttonsPanel != null)
				{
					bottom = buttonsPanel.Bottom;
				}
				this.Height = Math.Max(imageLabel.Height, bottom);
				visLeft = imageLabel.Width + recentLocationsList.Width;
			}
			else
			{
				// Without a list, the height is the taller of the image and the caption, extended
				// to the detail text when visible. The width adds the caption's width except in
				// anotherOpac mode, where the caption sits inside the image.
				int lastBottom = Math.Max(imageLabel.Height, textLabel.Height);
				if (DetailVisible)
				{
					this.Height = Math.Max(lastBottom, detailsText.Bottom);
				}
				else
				{
					this.Height = lastBottom;
				}
				visLeft = imageLabel.Width;
				if (layoutMode != LayoutMode.anotherOpac)
				{
					visLeft += textLabel.Width; 
				}
			}
			// The detail text can reach past the caption, so the width grows to its right edge.
			if (showDetailsText)
			{
				visLeft = Math.Max(visLeft, detailsText.Right);
			}
			this.Width = visLeft;
		}

		/// <summary>
		/// A null provider clears the field and builds nothing, so the list-based members stay
		/// inert. The list and the button panel are created before RefreshRecentLocations, which
		/// needs the list. Layout is not refreshed here.
		/// </summary>
		internal void Initialize(IRecentFileProvider recentFileProvider, string filter, int imageIndex, bool showButtons)
		{
			if (recentFileProvider != null)
			{
				this.recentFileProvider = recentFileProvider;
				this.recentFilter = filter;
				this.recentImageIndex = ServiceManager.Images.GetImageIndex(imageIndex);
				recentFileProvider.ListChanged += new System.EventHandler(recentFileProvider_ListChanged);
				toolTipController = new ToolTipController();
				toolTipController.GetActiveObjectInfo += new ToolTipControllerGetActiveObjectInfoEventHandler(OnGetActiveObjectInfo);
				recentLocationsList = new ImageListBoxControl();
				recentLocationsList.Paint += recentFilesList_Paint;
				recentLocationsList.TabStop = false;
				if (recentImageIndex > -1)
				{
					recentLocationsList.ImageList = ServiceManager.Images.ImageList;
				}
                
                recentLocationsList.SelectedValueChanged += new EventHandler(recentFilesList_SelectedValueChanged);
				recentLocationsList.ToolTipController = toolTipController;
				// A double-click opens the selected path directly through the provider, passing
				// null as the second argument.
				recentLocationsList.DoubleClick += (sender, e) =>
				{
					RecentFileItem selectedItem = this.SelectedItem;
					if (selectedItem != null)
					{
						recentFileProvider.OpenRecentFile(selectedItem.Path, null);
					}
				};
				// Initial size only; UpdateLayout replaces the width, while the height of 60
				// stays.
				recentLocationsList.Size = new Size(100, 60);
				this.Controls.Add(recentLocationsList);
				if (showButtons)
				{
					buttonsPanel = new ButtonPanel();
					buttonsPanel.Size = new Size(25, 30);
					buttonsPanel.Visible = showButtons;
					this.Controls.Add(buttonsPanel);
				}
				RefreshRecentLocations();
			}
			else
			{
				this.recentFileProvider = null;
			}
		}

		/// <summary>
		/// Empties and refills the list with every provider path that passes the extension filter,
		/// then clears the selection.
		/// </summary>
		void RefreshRecentLocations()
		{
			this.recentLocationsList.Items.Clear();
			foreach (string item in recentFileProvider.RecentFiles)
			{
				if (this.recentFilter == null || string.Compare(Path.GetExtension(item), this.recentFilter, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					var mi = new RecentFileItem(item, true);
					this.recentLocationsList.Items.Add(mi, this.recentImageIndex);
				}
			}
			this.recentLocationsList.SelectedIndex = -1;
		}

		/// <summary>
		/// The hand cursor is always set on the control and both labels. The color and image swap
		/// happen only when hover is not suppressed, and OnMouseLeave reverses them.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			this.Cursor = Cursors.Hand;
            textLabel.Cursor = Cursors.Hand;
            detailsText.Cursor = Cursors.Hand;
            if (!this.SuppressHover)
			{
				this.textLabel.ForeColor = this.HoverColor;
				this.imageLabel.EnableDefaultImage(true);
			}
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.Cursor = Cursors.Default;
            textLabel.Cursor = Cursors.Default;
            detailsText.Cursor = Cursors.Default;
            if (!this.SuppressHover)
            {
                this.textLabel.ForeColor = this.NormalColor;
                this.imageLabel.EnableDefaultImage(false);
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Only mouse-over changes trigger a relayout; other change kinds are ignored.
		/// </summary>
		private void imageLabel_MouseOverChanged(object sender, PropertyChangeEventArgs e)
		{
			if (e.Properties == ChangeKind.MouseOver)
			{
				UpdateLayout();
			}
		}

		/// <summary>
		/// Right-button clicks are ignored. A Click without MouseEventArgs still runs the command.
		/// The wait indicator stops in finally, so a throwing command does not leave it running.
		/// </summary>
		private void StartButton_Click(object sender, EventArgs e)
		{
			MouseEventArgs ee = e as MouseEventArgs;
			if (ee != null && ee.Button == MouseButtons.Right)
			{
				return;
			}
			if (this.command != null)
			{
				ServiceManager.Wait.Start();
				try
				{
					ServiceManager.Commands.InvokeCommand(this.command, null);
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		/// <summary>
		/// These two-parameter overloads let the children's EventHandler events reach the protected
		/// overrides.
		/// </summary>
		private void OnMouseEnter(object sender, EventArgs e)
		{
			OnMouseEnter(e);
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			OnMouseLeave(e);
		}

		/// <summary>
		/// Raised by the provider; rebuilding the list also resets the selection.
		/// </summary>
		void recentFileProvider_ListChanged(object sender, EventArgs e)
		{
			RefreshRecentLocations();
		}

		/// <summary>
		/// Default action for buttons added without a handler.
		/// </summary>
		void OpenButton(object sender, EventArgs e)
		{
			this.recentFileProvider.OpenRecentFile(SelectedItem.Path, null);
		}

		/// <summary>
		/// Shows the full path of the item under the mouse. Events for other controls, and points
		/// over no item, are ignored. The item is the tooltip's object, so moving to another row
		/// updates the text.
		/// </summary>
		void OnGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			if (e.SelectedControl != this.recentLocationsList)
			{
				return;
			}

			int index = this.recentLocationsList.IndexFromPoint(e.ControlMousePosition);
			if (index < 0)
			{
				return;
			}
			ListBoxItem item = this.recentLocationsList.GetItem(index) as ListBoxItem;
			string text = item == null ? null : ((RecentFileItem)item.Value).Path;

			e.Info = new ToolTipControlInfo(item, text);
		}

		/// <summary>
		/// An empty list paints a placeholder text at (2,2) in the list's text color.
		/// </summary>
		private void recentFilesList_Paint(object sender, PaintEventArgs e)
		{
			using (SolidBrush brush = new SolidBrush(this.recentLocationsList.ForeColor))
			{
				if (!this.recentLocationsList.IsDisposed)
				{
					if (this.recentLocationsList.Items.Count == 0)
					{
						e.Graphics.DrawString(StudioSR.NoRecentFiles, this.recentLocationsList.Font, brush, 2.0f, 2.0f);
					}
				}
			}
		}

		/// <summary>
		/// Every panel button is enabled while an item is selected and disabled when the selection
		/// clears. The loop casts each child to SimpleButton, the only kind AddButton adds.
		/// </summary>
		private void recentFilesList_SelectedValueChanged(object sender, EventArgs e)
		{
            RecentFileItem selectedSnapshot = SelectedItem;
            if (this.buttonsPanel != null)
			{
				foreach (SimpleButton button in this.buttonsPanel.Controls)
				{
                    button.Enabled = selectedSnapshot != null;
                }
			}
		}
    }
}
