using System;
using System.Collections.Generic;
using System.Globalization;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Compares and sorts <see cref="OptionInfo"/> object. First of all objects is sorted by category. If sort order of both objects is less than zero these object will be sorted by name.
  /// </summary>
  public class OptionInfoComparer : Comparer<OptionInfo>
  {
    /// <summary>
    /// The culture is captured once at construction; later culture changes do not affect an
    /// existing comparer.
    /// </summary>
    private CompareInfo compareInfo;
    private readonly CategoryInfoAttributeComparer categoryInfoComparer = new CategoryInfoAttributeComparer();

    /// <summary>
    /// Initializes a new instance of the <see cref="OptionInfoComparer"/> class.
    /// </summary>
    public OptionInfoComparer()
    {
      compareInfo = ServiceManager.CultureInfo.CompareInfo;
    }

    /// <summary>
    /// Compare two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
    /// </summary>
    /// <param name="x">First <see cref="OptionInfo"/> to compare.</param>
    /// <param name="y">Second <see cref="OptionInfo"/> to compare.</param>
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
    public override int Compare(OptionInfo x, OptionInfo y)
    {
      if (x == null && y == null)
      {
        return 0;
      }

      if (x == null)
      {
        return -1;
      }

      if (y == null)
      {
        return 1;
      }

      // The category decides first, so options never mix across categories. Options without a
      // category sort before all others.
      int categoryOrder = categoryInfoComparer.Compare(x.CategoryInfo, y.CategoryInfo);

      if (categoryOrder != 0)
      {
        return categoryOrder;
      }

      // A negative sort order means "unordered". Unordered items sort by name, case- and
      // width-insensitive, ahead of every ordered item. For example, orders -1, 2 and 0 sort as
      // -1, 0, 2.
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
