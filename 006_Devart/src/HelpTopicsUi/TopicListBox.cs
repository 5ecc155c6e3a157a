/*
 * Owner-drawn list of help topics. Each TopicItem is drawn as a bold blue title, cut short with an
 * ellipsis when it is wider than the row, above a black description wrapped to the row width. Fill
 * loads items once from an XML resource stream made of a DocumentationTopics root with Topic
 * children, or adds a single placeholder item when no stream is found. Measuring, painting and
 * hit-testing all share MeasureTitle and GetItemSize, so row heights, drawn text and clickable
 * areas stay consistent. Frame must be set before the first paint, because PaintItem draws each
 * row's background through it.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TopicModel;

namespace HelpTopicsUi
{
    internal sealed class TopicListBox : ListBoxControlBase, Devart.Shell.Controls.IResizableContent
    {
        // Fields
        private Devart.Shell.Controls.PageFrame frame;
        /// <summary>
        /// The fonts come from WinUtils and are not disposed here. The brushes are created here and
        /// released in Dispose.
        /// </summary>
        private Font titleFont;
        private Font descriptionFont;
        private SolidBrush titleBrush;
        private SolidBrush descriptionBrush;
        /// <summary>
        /// Width of the StudioSR.Points text in the title font. It is measured once, reserved by
        /// MeasureTitle and drawn after a truncated title.
        /// </summary>
        private float ellipsisWidth;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TopicListBox()
        {
            base.BackColor = Color.White;
            base.BorderStyle = BorderStyles.NoBorder;
            this.AaTdbNLbAe(true);
            this.titleFont = Devart.Shell.Utils.WinUtils.FontTahomaBold;
            this.descriptionFont = Devart.Shell.Utils.WinUtils.FontTahoma;
            this.titleBrush = new SolidBrush(Color.FromArgb(82, 127, 189));
            this.descriptionBrush = new SolidBrush(Color.FromArgb(0, 0, 0));
            base.Size = new Size(250, 300);
            this.X67diab1th(true);
            using (Graphics graphics = base.CreateGraphics())
            {
                this.ellipsisWidth = graphics.MeasureString(Devart.SytaTor.StudioSR.Points, this.titleFont).Width;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Only the brushes are released. Nulling them makes a second Dispose call skip them.
            if (disposing)
            {
                if (this.descriptionBrush != null)
                {
                    this.descriptionBrush.Dispose();
                    this.descriptionBrush = null;
                }
                if (this.titleBrush != null)
                {
                    this.titleBrush.Dispose();
                    this.titleBrush = null;
                }
            }
            base.Dispose(disposing);
        }

        public event EventHandler ContentResized;

        public Size MinimalSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Matches the size set in the constructor.
                return new Size(250, 300);
            }
        }

        public Devart.Shell.Controls.PageFrame Frame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.frame;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.frame = value;
            }
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fill()
        {
            // Loading happens only while the list is empty, so repeated calls add nothing. The
            // placeholder item also counts, so a failed load is not retried.
            if (base.Items.Count == 0)
            {
                this.LoadTopics();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if ((e.Graphics != null) && (e.Index >= 0) && (e.Index < base.Items.Count))
            {
                // The row width excludes the vertical scroll bar while it is visible, so wrapped
                // text is not hidden under it.
                int width = base.Width - (base.ScrollInfo.VScrollVisible ? SystemInformation.VerticalScrollBarWidth : 0);
                Size size = this.GetItemSize(e.Index, width);
                e.ItemHeight = size.Height;
                e.ItemWidth = width;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PaintItem(ListBoxDrawItemEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle bounds = e.Bounds;
            if (e.Index == (base.Items.Count - 1))
            {
                // For the last row, the background is stretched to the bottom of the control so
                // the frame also paints the area below the last item.
                bounds.Height = base.Height - bounds.Top;
            }
            this.frame.DrawBackground(this, graphics, bounds, Point.Empty);
            // Restores the row's own height, so the text and the focus rectangle stay inside the
            // row.
            bounds.Height = e.Bounds.Height;
            TopicItem topic = (TopicItem)base.Items[e.Index];
            bool truncated;
            SizeF titleSize = this.MeasureTitle(graphics, topic.GetTitle(), bounds.Width, out truncated);
            SizeF descriptionSize = graphics.MeasureString(topic.GetDescription(), this.descriptionFont, bounds.Width);
            RectangleF layoutRectangle = new RectangleF();
            layoutRectangle.X = (float)bounds.Left;
            layoutRectangle.Y = (float)bounds.Top;
            layoutRectangle.Width = titleSize.Width;
            layoutRectangle.Height = titleSize.Height;
            graphics.DrawString(topic.GetTitle(), this.titleFont, this.titleBrush, layoutRectangle);
            if (truncated)
            {
                // The ellipsis starts exactly where the shortened title ends.
                layoutRectangle.X = layoutRectangle.Right;
                layoutRectangle.Width = this.ellipsisWidth;
                graphics.DrawString(Devart.SytaTor.StudioSR.Points, this.titleFont, this.titleBrush, layoutRectangle);
            }
            layoutRectangle.X = (float)bounds.Left;
            // The description sits directly under the title and wraps at the full row width.
            layoutRectangle.Y = bounds.Top + titleSize.Height;
            layoutRectangle.Width = (float)bounds.Width;
            layoutRectangle.Height = descriptionSize.Height;
            graphics.DrawString(topic.GetDescription(), this.descriptionFont, this.descriptionBrush, layoutRectangle);
            if ((e.Index == this.SelectedIndex) && base.Focused)
            {
                // NoFocusRect is cleared from the state so DrawFocusRectangle actually draws. This
                // happens only for the selected row while the control has focus.
                DrawItemEventArgs args = new DrawItemEventArgs(graphics, e.Appearance.Font, bounds, e.Index, e.State & ~DrawItemState.NoFocusRect, e.Appearance.ForeColor, e.Appearance.BackColor);
                args.DrawFocusRectangle();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int IndexFromPointCustom(int x, int y)
        {
            int index = base.IndexFromPoint(new Point(x, y));
            if (index >= base.Items.Count)
            {
                index = -1;
            }
            if (index >= 0)
            {
                using (Graphics graphics = base.CreateGraphics())
                {
                    bool truncated;
                    // A limit of 0xffff measures the title at its natural width, without the
                    // row-width cut.
                    SizeF titleSize = this.MeasureTitle(graphics, ((TopicItem)base.Items[index]).GetTitle(), 0xffff, out truncated);
                    if (truncated)
                    {
                        titleSize.Width += this.ellipsisWidth;
                    }
                    // A point to the right of the title's drawn width is not a hit.
                    if (((int)titleSize.Width) < x)
                    {
                        index = -1;
                    }
                    else
                    {
                        // Sums the heights of the rows from TopIndex up to the hit row to find
                        // that row's top. For example, with TopIndex 2 and index 4, it adds the
                        // heights of rows 2 and 3.
                        int titleTop = 0;
                        for (int i = base.TopIndex; i < index; i++)
                        {
                            titleTop += this.GetItemSize(i, base.Width - (base.ScrollInfo.VScrollVisible ? SystemInformation.VerticalScrollBarWidth : 0)).Height;
                        }
                        // Only the title band counts as a hit. A point over the description or the
                        // 10-pixel padding returns -1.
                        if ((y < titleTop) || (y > (titleTop + ((int)titleSize.Height))))
                        {
                            index = -1;
                        }
                    }
                }
            }
            return index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSizeChanged(EventArgs e)
        {
            // Row heights depend on width through text wrapping, so the whole control is
            // repainted.
            base.Invalidate();
            base.OnSizeChanged(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SizeF MeasureTitle(Graphics graphics, string text, int maxWidth, out bool truncated)
        {
            truncated = false;
            // Measured without a width limit, so the height is that of the title's unwrapped form.
            SizeF size = graphics.MeasureString(text, this.titleFont);
            // Example: a title 300 wide, maxWidth 250 and ellipsis 12 give overflow 50. The width
            // becomes 250 - 50 - 12 = 238, so the title plus the ellipsis fills exactly 250.
            float overflow = size.Width - maxWidth;
            if (overflow > 0f)
            {
                size.Width = (size.Width - overflow) - this.ellipsisWidth;
                truncated = true;
            }
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Size GetItemSize(int index, int width)
        {
            Size size = new Size();
            TopicItem topic = (TopicItem)base.Items[index];
            // A new Graphics is created on every call, and IndexFromPointCustom calls this method
            // once for each row above the hit row.
            using (Graphics graphics = base.CreateGraphics())
            {
                bool truncated;
                SizeF titleSize = this.MeasureTitle(graphics, topic.GetTitle(), width, out truncated);
                if (truncated)
                {
                    titleSize.Width += this.ellipsisWidth;
                }
                SizeF descriptionSize = graphics.MeasureString(topic.GetDescription(), this.descriptionFont, width);
                // Each row's height is the title height plus the description height plus 10 pixels
                // of padding.
                size.Height = (int)((titleSize.Height + descriptionSize.Height) + 10f);
                size.Width = (int)Math.Max(titleSize.Width, descriptionSize.Width);
            }
            return size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TopicItem ReadTopic(System.Xml.XmlReader reader)
        {
            // Expects the reader on a Topic start tag with whitespace skipped. It reads three
            // child elements in a fixed order, title, target and description, each holding only a
            // text node. Element names are not checked, so an empty child shifts every later
            // value.
            reader.Read();
            reader.Read();
            string title = reader.Value;
            reader.Read();
            reader.Read();
            reader.Read();
            string target = reader.Value;
            reader.Read();
            reader.Read();
            reader.Read();
            string description = reader.Value;
            reader.Read();
            // The reader should now be on the third child's end tag. LoadTopics then steps past
            // the Topic end tag.
            if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                throw new ArgumentException("EndElement expected but not found");
            }
            // Every loaded topic gets order -1.
            return new TopicItem(title, target, description, -1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTopics()
        {
            string name = null;
            System.IO.Stream resourceStream = null;
            if (!string.IsNullOrEmpty(name))
            {
                // The resource is looked up only in the entry assembly's manifest, and only when a
                // name is set.
                resourceStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(name);
            }
            if (resourceStream == null)
            {
                // With no stream, a single placeholder item is added, with the product name as its
                // target.
                base.Items.Add(new TopicItem("Error on loading documentation topics", Devart.Shell.ServiceManager.Shell.ProductInfo.GetString(Devart.Shell.ProductInfoString.ProductName), "No topics found.", -1));
                return;
            }
            try
            {
                try
                {
                    // Dropping whitespace makes each Read land on an element or a text node. A
                    // null XmlResolver leaves external references unresolved.
                    System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(resourceStream)
                    {
                        WhitespaceHandling = System.Xml.WhitespaceHandling.None,
                        XmlResolver = null
                    };
                    reader.MoveToContent();
                    if (reader.Name != "DocumentationTopics")
                    {
                        throw new ArgumentException("First Root element must be 'DocumentationTopics'");
                    }
                    do
                    {
                        if (!reader.Read())
                        {
                            throw new ArgumentException("An element was expected but could not be read in");
                        }
                        // The loop ends at the closing root tag or at any node not named Topic.
                        if (((reader.NodeType == System.Xml.XmlNodeType.EndElement) && (reader.Name == "DocumentationTopics")) || (reader.Name != "Topic"))
                        {
                            break;
                        }
                        base.Items.Add(this.ReadTopic(reader));
                        // Moves off the Topic end tag so the next Read reaches the following
                        // sibling.
                        reader.Read();
                    } while (!reader.EOF);
                }
                catch (Exception exception)
                {
                    // Parse errors are traced and swallowed. Items added before the error stay in
                    // the list.
                    Devart.Shell.ServiceManager.TraceException(null, exception);
                }
            }
            finally
            {
                // The stream is closed whether or not parsing succeeded.
                if (resourceStream != null)
                {
                    resourceStream.Close();
                }
            }
        }
    }
}
