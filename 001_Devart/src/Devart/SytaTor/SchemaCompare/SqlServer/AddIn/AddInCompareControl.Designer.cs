namespace Devart.SytaTor.SchemaCompare.SqlServer.AddIn
{
	partial class AddInCompareControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.elementHost = new System.Windows.Forms.Integration.ElementHost();
			this._compareCntrl = new global::UI.AddInCompareControlView();
			this.SuspendLayout();
			// 
			// elementHost
			// 
			this.elementHost.AutoSize = true;
			this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.elementHost.Location = new System.Drawing.Point(0, 0);
			this.elementHost.Name = "elementHost";
			this.elementHost.Size = new System.Drawing.Size(998, 499);
			this.elementHost.TabIndex = 0;
			this.elementHost.Child = this._compareCntrl;
			// 
			// AddInCompareControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.elementHost);
			this.Name = "AddInCompareControl";
			this.Size = new System.Drawing.Size(998, 499);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Integration.ElementHost elementHost;
		private global::UI.AddInCompareControlView _compareCntrl;
	}
}
