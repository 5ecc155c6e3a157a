/*
 * Hosts a list box of resource links that fills the whole control, and reports through MinimalSize
 * how much room the list needs. Fill populates the list, and the PageFrame assigned to Frame draws
 * each item's background, so Frame must be set before items are painted.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Devart.Shell;
using Devart.Shell.Controls;
using System.Drawing.Drawing2D;
using System.Drawing;
using System;
using System.Windows.Forms;

namespace Devart.SytaTor.StartPage
{
    internal sealed class ResourcesControl : System.Windows.Forms.Control, IResizableContent
    {
        public ResourcesControl()
        {
			InitializeComponent();
		}

		public event EventHandler ContentResized;

		public Size MinimalSize
		{
			// Height is one 18-pixel row per item plus 10: four items give 4*18+10 = 82.
			get { return new Size(190, lbxResources.ItemHeight * lbxResources.Items.Count + 10); }
		}

		private PageFrame frame;
		public PageFrame Frame
		{
			get { return frame; }
			set { frame = value; }
		}

		private ResourceListBox lbxResources;

		public void Fill()
		{
			// Because of the empty-list guard, repeated Fill calls add the items only once.
			if (lbxResources.Items.Count == 0)
			{
				IProductInfo productInfo = ServiceManager.Shell.ProductInfo;
				lbxResources.Items.Add(new ResourceItem(StudioSR.StartPageDevart, productInfo.GetString(ProductInfoString.StartPageDevartUrl), 47));
				lbxResources.Items.Add(new ResourceItem(StudioSR.StartPageProductHome, productInfo.GetString(ProductInfoString.StartPageProductHomeUrl), 48));
				lbxResources.Items.Add(new ResourceItem(StudioSR.StartPageForum, productInfo.GetString(ProductInfoString.ForumUrl), 50));
				lbxResources.Items.Add(new ResourceItem(StudioSR.StartPageSupport, productInfo.GetString(ProductInfoString.StartPageProductSupportUrl), 49));
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Invalidating after a resize makes the frame-drawn item backgrounds repaint for the
			// new bounds.
			this.lbxResources.Invalidate();
		}
        private void InitializeComponent()
        {
            this.lbxResources = new ResourceListBox();
            this.SuspendLayout();
            // 
            // lbxResources
            // 
            this.lbxResources.Name = "lbxResources";
            this.lbxResources.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lbxResources.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            this.lbxResources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbxResources.Location = new System.Drawing.Point(0, 0);
            this.lbxResources.BackColor = Color.White;
            this.lbxResources.AllowHot = true;
            this.lbxResources.ShowHotBounds = true;
            this.lbxResources.ItemHeight = 18;
            this.lbxResources.Appearance.ForeColor = Color.FromArgb(82, 127, 189);
            this.lbxResources.StatusTextRequested += new StatusTextRequestHandler(lbxResources_StatusTextRequested);
            this.lbxResources.DrawItemBackground += new DrawItemBackgroundHandler(lbxResources_DrawItemBackground);
            // 
            // ResourceControl
            // 
            this.Name = "ResourceControl";
            this.BackColor = System.Drawing.Color.White;
            this.Size = new System.Drawing.Size(190, 70);
            this.TabStop = false;
            this.Controls.Add(this.lbxResources);
            this.ResumeLayout(false);
        }

        void lbxResources_StatusTextRequested(int index, ref string text)
        {
            text = ((ResourceItem)this.lbxResources.Items[index]).Stext;
        }

        /// <summary>
        /// Paints each item's background through the frame with no offset and marks the event
        /// handled.
        /// </summary>
        private void lbxResources_DrawItemBackground(object sender, ListBoxDrawItemEventArgs e)
        {
            frame.DrawBackground((Control)sender, e.Graphics, e.Bounds, Point.Empty);
            e.Handled = true;
        }
    }
}
