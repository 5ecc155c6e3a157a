/*
 * Holds categories in memory with unique Ids and raises Added, Removed or Changed after each
 * successful edit. GetCategories hands out clones, so callers cannot alter stored items, while
 * Update changes a stored item in place. The constructor calls ResetToDefaults, which calls the
 * virtual CreateDefaultCategories, so an override runs before the derived class's constructor
 * body.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell.Utils
{
	public class CategoryProvider : ICategoryProvider
	{
		#region Private Members

		private IList<ICategory> categories = new List<ICategory>();

		#endregion

		public CategoryProvider()
		{
			ResetToDefaults();
		}

		#region ICategoryProvider Members

		public event EventHandler<EventArgs<ICategory>> CategoryAdded;

		public event EventHandler<EventArgs<ICategory>> CategoryRemoved;

		public event EventHandler<EventArgs<ICategory>> CategoryChanged;

		public int Count
		{
			get { return categories.Count; }
		}

		protected IList<ICategory> Categories
		{
			get { return categories; }
		}

		public IEnumerable<ICategory> GetCategories()
		{
			IList<ICategory> copy = new List<ICategory>(categories.Count);
			foreach(ICategory item in categories)
			{
				// Every stored item must implement ICloneable, or this cast throws.
				copy.Add((ICategory)((ICloneable)item).Clone());
			}
			return copy;
		}

		public ICategory GetCategory(Guid categoryId)
		{
			return FindCategoryById(categories, categoryId);
		}

		public void Add(ICategory category)
		{
			if (GetCategory(category.Id) != null)
				throw new ArgumentException(string.Format("Category with id '{0}' allready exists.", category.Id));

			categories.Add(category);

			if (CategoryAdded != null)
				CategoryAdded(this, new EventArgs<ICategory>(category));
		}

		public bool Remove(ICategory category)
		{
			if (categories.Remove(category))
			{
				if (CategoryRemoved != null)
					CategoryRemoved(this, new EventArgs<ICategory>(category));
				return true;
			}
			return false;
		}

		public bool Update(Guid categoryId, ICategory newCategory)
		{
			// Stored items must be Category instances. The Id stays, the other three values are
			// copied, and the event fires only when Equals finds a difference.
			Category oldCategory = (Category)GetCategory(categoryId);
			if (oldCategory != null
				&& !oldCategory.Equals(newCategory))
			{
				oldCategory.Name = newCategory.Name;
				oldCategory.Shape = newCategory.Shape;
				oldCategory.Color = newCategory.Color;

				if (CategoryChanged != null)
					CategoryChanged(this, new EventArgs<ICategory>(oldCategory));

				return true;

			}
			return false;
		}

		public void ResetToDefaults()
		{
			IList<ICategory> defaultCategories = CreateDefaultCategories();

			// For example, with stored [A, B] and defaults [A2, C], where A2 shares A's Id: A
			// takes A2's values, B is removed, then C is added, giving [A, C].
			for (int iCurr = 0; iCurr < categories.Count; iCurr++ )
			{
				ICategory currCategory = categories[iCurr];
				ICategory defaultCurrCategory = FindCategoryById(defaultCategories, currCategory.Id);
				if (defaultCurrCategory != null)
				{
					Update(currCategory.Id, defaultCurrCategory);
					defaultCategories.Remove(defaultCurrCategory);
				}
				else
				{
					Remove(currCategory);
					// Remove shifted later items down, so the loop stays on this index.
					iCurr--;
				}
			}

			foreach (ICategory c in defaultCategories)
				Add(c);
		}

		protected virtual IList<ICategory> CreateDefaultCategories()
		{
			return new List<ICategory>();
		}

		#endregion

		private ICategory FindCategoryById(IList<ICategory> list, Guid categoryId)
		{
			foreach (ICategory currCategory in list)
			{
				if (currCategory.Id == categoryId)
					return currCategory;
			}
			return null;
		}
	}
}
