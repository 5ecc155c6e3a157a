/*
 * Mutable category record. Clone copies all four values and Equals compares all four, while
 * hashing uses Id only.
 */
using System;
using System.Drawing;

namespace Devart.Shell.Utils
{
	public class Category : ICategory, ICloneable
	{
		public Category(Guid id, string name, CategoryShape shape, Color color)
		{
			Id = id;
			Name = name;
			Shape = shape;
			Color = color;
		}

		#region ICategory Members

		public Guid Id { get; set; }

		public string Name { get; set; }

		public CategoryShape Shape { get; set; }

		public Color Color { get; set; }

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// A separate instance, so changes to the clone leave this one untouched.
			return new Category(Id, Name, Shape, Color);
		}

		#endregion

		#region Object Members

		public override bool Equals(object obj )
		{
			Category otherCategory = obj as Category;
			// Anything that is not a Category, including null, is unequal.
			if (otherCategory == null)
				return false;

			return Id == otherCategory.Id
				&& Name == otherCategory.Name
				&& Shape == otherCategory.Shape
				&& Color == otherCategory.Color;
		}
		public override int GetHashCode()
		{
			// Equal categories always share the same Id, so the Id hash keeps them in the same bucket.
			return Id.GetHashCode();
		}

		#endregion
	}
}
