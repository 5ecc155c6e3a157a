using System;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Compares and sorts <see cref="CategoryInfoAttribute"/> object. First of all objects is sorted by sort order. If sort order of both objects is less than zero these object will be sorted by name.
  /// </summary>
  public class CategoryInfoAttributeComparer : Comparer<CategoryInfoAttribute>
  {
    private CompareInfo compareInfo;

    /// <summary>
    /// Initializes a new instance of the <see cref="CategoryInfoAttributeComparer"/> class.
    /// </summary>
    public CategoryInfoAttributeComparer()
    {
      compareInfo = ServiceManager.CultureInfo.CompareInfo;
    }

    /// <summary>
    /// Compare two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
    /// </summary>
    /// <param name="x">First <see cref="CategoryInfoAttribute"/> to compare.</param>
    /// <param name="y">Second <see cref="CategoryInfoAttribute"/> to compare.</param>
    /// <returns>
    /// <para>
    /// Less than zero         This object is less than the Object parameter.
    /// </para>
    /// <para>
    /// Zero                   This object is equal to Object.
    /// </para>
    /// <para>
    /// Greater than zero      This object is greater than Object.
    /// </para>
    /// </returns>
    public override int Compare(CategoryInfoAttribute x, CategoryInfoAttribute y)
    {
      if (x == null && y == null)
      {
        return 0;
      }

      // A null category sorts first.
      if (x == null)
      {
        return -1;
      }

      if (y == null)
      {
        return 1;
      }

      // Negative orders come first, sorted by name. Non-negative orders follow in numeric order,
      // and equal orders compare as equal.
      if (x.SortOrder < 0 && y.SortOrder < 0)
      {
        return compareInfo.Compare(x.Name, y.Name, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
      }
      else if (x.SortOrder < 0)
      {
        return -1;
      }
      else if (y.SortOrder < 0)
      {
        return 1;
      }
      else
      {
        return x.SortOrder.CompareTo(y.SortOrder);
      }
    }
  }
}
