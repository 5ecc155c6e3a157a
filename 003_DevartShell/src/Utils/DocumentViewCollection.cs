/*
 * Keeps an ordered list of document views on top of CollectionBase, with lookup by position or by
 * name, and reports each insertion through the internal ViewAdded event. The notification hooks
 * OnInsertComplete, so it fires for views added through Add and also for those inserted through
 * the base list's IList members.
 */
namespace Devart.Shell.Utils
{
   using System;
   using System.Collections;
   
   public class DocumentViewCollection : CollectionBase, IDocumentViewCollection
   {
     	public IDocumentView this[int index]
		{
			get { return (IDocumentView)this.List[index]; }
		}

		public IDocumentView this[string name]
		{
			get 
         {
            // A null or empty name returns null without scanning. Otherwise the first view whose
            // name matches ignoring case wins, so "Editor" finds a view named "EDITOR".
            if (!string.IsNullOrEmpty(name))
            {
               foreach (IDocumentView view in this.List)
               {
                  if (view.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                     return view;
               }
            }

            return null;
         }
		}  
	  
		public int Add(IDocumentView view)
		{
			return this.List.Add(view);
		}

		public void Remove(IDocumentView view)
		{
			this.List.Remove(view);
		}

      private event EventHandler<DocumentViewEventArgs> ViewAddedEvent;

      internal event EventHandler<DocumentViewEventArgs> ViewAdded
      {
         add { ViewAddedEvent += value; }
         remove { ViewAddedEvent -= value; }
      }

      protected override void OnInsertComplete(int index, object value)
      {
         base.OnInsertComplete(index, value);
         this.OnViewAdded(value as IDocumentView);
      }

      private void OnViewAdded(IDocumentView view)
      {
         if (ViewAddedEvent != null)
            ViewAddedEvent(this, new DocumentViewEventArgs(view));
      }
   }
}
