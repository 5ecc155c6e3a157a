/*
 * Holds the descriptive data of one document view (name, caption, tooltip, image index, UI and
 * shortcut contexts) together with the control that displays it once one is attached. Every
 * constructor chains down to the seven-argument one. The shorter ones pass an empty tooltip and
 * true for canShowWhenHidden. Assigning a different non-null Control raises ControlCreated. From
 * then on, if that control implements ICommandTarget, its shortcut context replaces the one given
 * at construction.
 */
namespace Devart.Shell.Utils
{
	using System;
	
	public class DocumentView : IDocumentView
	{
		private string uiContext;
		private string shortcutContext;
		private string name;
		private string caption;
		/// <summary>
		/// The -1 initializer is always overwritten, because all constructors end in the
		/// seven-argument one that assigns imageId.
		/// </summary>
		private int imageId = -1;
      private IDocumentViewControl viewControl;
      private bool visible;
      private EventHandler ControlCreatedEvent;
      private bool canShowWhenHidden;
		
		public DocumentView(string name, string caption, string uiContext, string shortcutContext, int imageId)
			: this(name, caption, uiContext, shortcutContext, imageId, true)
		{ }

		public DocumentView(string name, string caption, string uiContext, string shortcutContext, int imageId, bool canShowWhenHidden)
			: this(name, caption, string.Empty, uiContext, shortcutContext, imageId, canShowWhenHidden)
		{ }
		
		public DocumentView(string name, string caption, string toolTip, string uiContext, string shortcutContext, int imageId, bool canShowWhenHidden)
		{
			this.name = name;
			this.caption = caption;
			this.ToolTip = toolTip;
			this.uiContext = uiContext;
			this.shortcutContext = shortcutContext;
			this.imageId = imageId;
			this.canShowWhenHidden = canShowWhenHidden;
		}
	
		public string Caption
		{
			get { return this.caption; }
		}
		
		public string ToolTip { get; private set; }
		
		public string UIContext
		{
			get { return this.uiContext; }
			set { this.uiContext = value; }
		}
		
		public string ShortcutContext
		{
			get
         {
            // The constructor value is returned only while no control is attached or the attached
            // control is not an ICommandTarget.
            ICommandTarget commandView = this.viewControl as ICommandTarget;
            if (commandView != null)
            {
               return commandView.ShortcutContext;
            }

            return shortcutContext;
         }
		}
		
		public string Name
		{
			get { return this.name; }
         set { this.name = value; }
		}
      
		public int ImageId
		{
			get { return imageId; }
		}

      public virtual IDocumentViewControl Control
      {
         get { return this.viewControl; }
         set 
         { 
            // Reassigning the same control raises nothing, and neither does setting null. Only a
            // change to a non-null control fires ControlCreated, so swapping A for B and then back
            // to A fires twice.
            if (this.viewControl != value)
            {
               this.viewControl = value;
               if (this.viewControl != null)
                  OnControlCreated();
            }
         }
      }

      public bool Visible
      {
         get { return this.visible; }
         set { this.visible = value; }
      }

      public bool CanShowWhenHidden 
      {
         get { return this.canShowWhenHidden; } 
      }

      public event EventHandler ControlCreated
      {
         add { ControlCreatedEvent += value; }
         remove { ControlCreatedEvent -= value; }
      }
      
      private void OnControlCreated()
		{
			// Raising is skipped when no handler has subscribed.
			if (ControlCreatedEvent != null)
            ControlCreatedEvent(this, EventArgs.Empty);
		}
	}
}
