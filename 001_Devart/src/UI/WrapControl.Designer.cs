namespace UI
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [Guid("166D8EB8-2FE2-4F9E-B0DA-AFF5980F514E")]
    [ComVisible(true)]
    public class WrapControl : UserControl, Devart.SytaTor.SqlServer.AddIn.IAddinView
    {
        IContainer components = null;

        public WrapControl()
        {
            this.InitializeComponent();
        }

        public Devart.SytaTor.SchemaCompare.SqlServer.AddIn.AddInCompareControl CompareControl
        {
            get { return this.compareControl; }
        }

        public INotifyPropertyChanged ViewModel
        {
            get { return compareControl.ViewModel; }
            set { compareControl.ViewModel = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.compareControl = new Devart.SytaTor.SchemaCompare.SqlServer.AddIn.AddInCompareControl();
            this.SuspendLayout();
            // compareControl
            this.compareControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.compareControl.Location = new System.Drawing.Point(0, 0);
            this.compareControl.MinimumSize = new System.Drawing.Size(998, 499);
            this.compareControl.Name = "compareControl";
            this.compareControl.Size = new System.Drawing.Size(998, 499);
            this.compareControl.TabIndex = 0;
            this.compareControl.ViewModel = null;
            // WrapControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(998, 499);
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.compareControl);
            this.Name = "WrapControl";
            this.Size = new System.Drawing.Size(998, 499);
            this.ResumeLayout(false);

        }

        #region Windows Forms Designer generated fields
        private Devart.SytaTor.SchemaCompare.SqlServer.AddIn.AddInCompareControl compareControl;
        #endregion
    }
}
