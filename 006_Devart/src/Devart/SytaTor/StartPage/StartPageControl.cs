/*
 * Builds the start page once, in its constructor, by placing controls at fixed offsets: the
 * product-name heading, then the Open command with its recent-file list, then the resources list
 * with the help topics beside it. Each control is placed from the bottom or right edge of the one
 * before it, so the order of creation matters. The resources list and the topics share one white
 * page frame.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using HelpTopicsUi;

namespace Devart.SytaTor.StartPage
{
	/// <summary>
	/// The start page: the product's name, the Open command with the recent files under it, the
	/// product's web links and the help topics.
	/// </summary>
	internal sealed class StartPageControl : UserControl
	{
		private const int Indent = 20;
		private readonly PageFrame frame = new PageFrame(Color.White);

		public StartPageControl()
		{
			BackColor = Color.White;
			AutoScroll = true;

			var heading = new CustomLabel { Location = new Point(Indent, Indent), Text = ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.ProductName) };
			Controls.Add(heading);

			ICommand open = ServiceManager.Commands.FindCommand("Open", "Standard");
			Recent = new CommandPictureBox(open, null, 0, null, null) { Location = new Point(Indent, heading.Bottom + Indent) };
			Recent.CaptionAlignment = CaptionAlignment.Left;
			Recent.LabelForeColor = CommandPictureBox.DefaultLabelColor;
			Recent.LabelSelectedForeColor = CommandPictureBox.DefaultLabelSelectedColor;
			Controls.Add(Recent);
			Recent.AssignRecentList(ServiceManager.GetService<IRecentFileProvider>(), null, -1, true);
			Recent.AddRecentButton(open.Text, -1, null);
			// Recent's final size depends on its recent list and its button, so AdjustControls
			// runs after both are added and before Resources reads Recent.Bottom.
			Recent.AdjustControls();

			Resources = new ResourcesControl { Frame = frame };
			Resources.Fill();
			Resources.Size = Resources.MinimalSize;
			Resources.Location = new Point(Indent, Recent.Bottom + Indent);
			Controls.Add(Resources);

			var topics = new TopicListBox { Frame = frame };
			topics.Fill();
			topics.Size = topics.MinimalSize;
			topics.Location = new Point(Resources.Right + Indent, Resources.Top);
			Controls.Add(topics);
		}

		public CommandPictureBox Recent { get; private set; }
		public ResourcesControl Resources { get; private set; }
	}
}
