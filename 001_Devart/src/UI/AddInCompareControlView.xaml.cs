/*
 * Code-behind for a WPF control with two drop zones, source and target, that accept database nodes
 * dragged from the explorer. Assigning ViewModel binds the control and the target border to the
 * compare host. DragEnter highlights a zone only for a database node while that side isn't busy.
 * Drop assigns the node to SourceNode or TargetNode under the same checks and always clears the
 * highlight. Every layout pass moves the compare button level with the horizontal source line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CompareAddIn;
using Devart.SytaTor.StartPage;
using Devart.SytaTor.SqlServer.AddIn;

namespace UI
{
	public partial class AddInCompareControlView : System.Windows.Controls.UserControl
	{
        #region variables
        /// <summary>
        /// The drag and drop handlers read this without a null check, so it must be set before any
        /// drag reaches the control.
        /// </summary>
        private ICompareHost viewModel;

        SolidColorBrush textIdleBrush;
        SolidColorBrush textHighlightBrush;
        BitmapImage idleDragImage;
        BitmapImage dropDragImage;        
        Brush borderNormalBrush;
        Brush dropBackground;
        #endregion

        #region properties
        internal ICompareHost ViewModel
        {
            get { return viewModel; }
            set
            {
                this.viewModel = value;
                this.DataContext = viewModel;
                // The target border gets the host as its DataContext explicitly, in addition to
                // the control itself.
                borderTarget.DataContext = viewModel;
            }
        }
        #endregion

        #region constructor
        public AddInCompareControlView()
		{
			this.InitializeComponent();

            // Both zones start with invisible borders; SetDropHighlight changes this opacity to
            // show or hide the highlight.
            borderSource.BorderBrush.Opacity = 0;
            borderTarget.BorderBrush.Opacity = 0;

            // Color is a value type, so changing R, G and B afterwards leaves the idle brush at
            // 127,144,189; the highlight brush gets 49,87,189.
            var brushColor = new Color() { A = 255, R = 127, G = 144, B = 189 };            
            this.textIdleBrush = new SolidColorBrush(brushColor);
            brushColor.R = 49;
            brushColor.G = 87;
            brushColor.B = 189;
            this.textHighlightBrush = new SolidColorBrush(brushColor);

            this.idleDragImage = new BitmapImage(new Uri("../Image/Icon_Drag_LightGray.png", UriKind.Relative));
            this.dropDragImage = new BitmapImage(new Uri("../Image/Icon_Drag_Gray.png", UriKind.Relative));

            // The source border's starting background is kept and used to restore both zones.
            this.borderNormalBrush = borderSource.Background;

            // Same blue as the highlight text, at alpha 20 of 255, so the drop background is only
            // faintly tinted.
            this.dropBackground = new SolidColorBrush(new Color() { A = 20, R = 49, G = 87, B = 189 });

            this.LayoutUpdated += new System.EventHandler(this.OnLayoutUpdated);

            btnBuy.Visibility = Visibility.Visible;
		}
        #endregion

        #region private methods
        private void SetDropHighlight(Border border, TextBlock text, Image image, bool highlighted)
        {
            if (highlighted)
            {
                border.BorderBrush.Opacity = 100;
                border.Background = dropBackground;
                text.Foreground = textHighlightBrush;
                image.Source = dropDragImage;

            }
            else
            {
                border.BorderBrush.Opacity = 0;
                border.Background = borderNormalBrush;
                text.Foreground = textIdleBrush;
                image.Source = idleDragImage;
            }
        }

		private void OnSourceDragEnter(object sender, DragEventArgs e)
        {
            // Reacts only while a mouse button or modifier key is reported as held.
            if (e.KeyStates != DragDropKeyStates.None)
            {
                // GetData returns null when no such format is present, and the as cast yields null
                // for any other type, so non-nodes are never highlighted.
                var node = e.Data.GetData(typeof(IDbExplorerNode)) as IDbExplorerNode;
                if ((node != null) && (node.IsDatabaseNode) && (!ViewModel.IsSourceBusy))
                {
                    this.SetDropHighlight(borderSource, tbSourceDragText, imSourceDrag, true);
                    e.Handled = true;
                }
            }
        }

        private void OnSourceDragLeave(object sender, DragEventArgs e)
        {
            // DragLeave also bubbles up from child elements; reacting only when the border itself
            // is left keeps the highlight while the pointer moves over the inner text or image.
            if (e.OriginalSource == borderSource)
            {
                this.SetDropHighlight(borderSource, tbSourceDragText, imSourceDrag, false);
                e.Handled = true;
            }
        }

        private void OnSourceDrop(object sender, DragEventArgs e)
        {
            var node = e.Data.GetData(typeof(IDbExplorerNode)) as IDbExplorerNode;
            // The highlight is cleared even when the node is rejected, so a refused drop leaves no
            // lit zone.
            if ((node != null) && (node.IsDatabaseNode) && (!viewModel.IsSourceBusy))
                viewModel.SourceNode = node;
            this.SetDropHighlight(borderSource, tbSourceDragText, imSourceDrag, false);
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors OnSourceDragEnter for the target zone, checking IsTargetBusy.
        /// </summary>
        private void OnTargetDragEnter(object sender, DragEventArgs e)
        {
            if (e.KeyStates != DragDropKeyStates.None)
            {
                var node = e.Data.GetData(typeof(IDbExplorerNode)) as IDbExplorerNode;
                if ((node != null) && (node.IsDatabaseNode) && (!ViewModel.IsTargetBusy))
                {
                    this.SetDropHighlight(borderTarget, tbTargetDragText, imTargetDrag, true);
                    e.Handled = true;
                }
            }
        }

        private void OnTargetDragLeave(object sender, DragEventArgs e)
        {
            if (e.OriginalSource == borderTarget)
            {
                this.SetDropHighlight(borderTarget, tbTargetDragText, imTargetDrag, false);
                e.Handled = true;
            }
        }

        private void OnTargetDrop(object sender, DragEventArgs e)
        {
            var node = e.Data.GetData(typeof(IDbExplorerNode)) as IDbExplorerNode;
            // Uses the same checks as OnTargetDragEnter before assigning TargetNode.
            if ((node != null) && (node.IsDatabaseNode) && (!viewModel.IsTargetBusy))
                viewModel.TargetNode = node;
            this.SetDropHighlight(borderTarget, tbTargetDragText, imTargetDrag, false);
            e.Handled = true;
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            // The line's origin is mapped into borderSource coordinates, and the button is centred
            // on it shifted down by 8; with pos.Y 40 and Height 24 the top margin is 40 - 12 + 8 =
            // 36.
            var pos = horizontalSourceLine.TranslatePoint(new Point(0,0), borderSource);
            btnCompare.Margin = new Thickness(0, pos.Y - btnCompare.Height / 2 + 8, 0, 0);
        }

        #endregion
    }
}
