/*
 * A COM-visible Windows Forms user control that fills itself with an ElementHost containing a WPF
 * compare view. Setting ViewModel stores the CompareViewModel and hands the same instance to the
 * hosted view. The refresh and load-completed hooks that CompareViewModel calls are currently
 * empty.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using CompareViewModels;
using Devart.SytaTor.SqlServer.AddIn;

namespace Devart.SytaTor.SchemaCompare.SqlServer.AddIn
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("2889312F-1359-49EC-8CCD-7DA6FC739038")]
	[ComVisible(true)]
	public partial class AddInCompareControl : UserControl, IAddinView
	{
		/// <summary>
		/// AddInCompareControl GUID string.
		/// </summary>
		public const string Guid = "{2889312F-1359-49EC-8CCD-7DA6FC739038}";
		private CompareViewModel viewModel;

		public INotifyPropertyChanged ViewModel
		{
			get => this.viewModel;
			// The value must be a CompareViewModel, or the cast throws InvalidCastException; a
			// null value passes through to both fields.
			set
			{
				CompareViewModel compareViewModel = (CompareViewModel)value;
				this.viewModel = compareViewModel;
				this._compareCntrl.ViewModel = compareViewModel;
			}
		}

		public AddInCompareControl()
		{
			this.InitializeComponent();
			// Set after InitializeComponent, because elementHost is created there; this keeps its
			// font family and changes only the size.
			this.elementHost.Font = new System.Drawing.Font(this.elementHost.Font.FontFamily, 8.8f, System.Drawing.FontStyle.Regular);
		}

		internal void RefreshSourceView()
		{
		}

		internal void RefreshTargetView()
		{
		}

		internal void SourceLoadCompleted()
		{
		}

		internal void TargetLoadCompleted()
		{
		}

		/// <summary>
		/// Disposes the designer's components container only on explicit disposal, then lets the
		/// base class release the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
