/*
 * Holds the data for one recent-file entry: name, path, image, sort order, tooltip text and
 * subtitle. Only the Image setter raises a change notification. TooltipVisibility is derived from
 * FilePath on every read.
 */
using Devart.Shell.Mvvm;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ViewModels
{
	internal class RecentFileViewModel : ViewModelBase
	{
		private object image;

		private string name;

		private string filePath;

		private int sortOrder;

		private string tooltipText;

		private string subtitle;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Raises no change notification, so bound views do not see later changes to this
				// value.
				this.name = value;
			}
		}

		public string FilePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.filePath;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.filePath = value;
			}
		}

		public object Image
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.image;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// This is a reference comparison, so setting an equal but distinct object still
				// counts as a change and raises the notification.
				if (this.image != value)
				{
					this.image = value;
					base.OnPropertyChanged("Image");
				}
			}
		}

		/// <summary>
		/// Sort order, tooltip text and subtitle are exposed through get/set methods rather than
		/// properties, and none of them raise notifications.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetSortOrder()
		{
			return this.sortOrder;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSortOrder(int value)
		{
			this.sortOrder = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetTooltipText()
		{
			return this.tooltipText;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTooltipText(string value)
		{
			this.tooltipText = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSubtitle()
		{
			return this.subtitle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSubtitle(string value)
		{
			this.subtitle = value;
		}

		public Visibility TooltipVisibility
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns Visible for any non-empty path; a null or empty path gives Hidden, which
				// keeps the layout space, rather than Collapsed.
				if (!string.IsNullOrEmpty(this.FilePath))
				{
					return Visibility.Visible;
				}
				return Visibility.Hidden;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RecentFileViewModel()
		{
		}
	}

}
