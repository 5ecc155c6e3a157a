using System;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Provides a base class for the <see cref="IOptionGroupEqualityComparer{TOptionGroup}"/> implementations.
  /// </summary>
  public class BaseOptionsGroupComparer<TOptionGroup> : IOptionGroupEqualityComparer<TOptionGroup>
    where TOptionGroup : IOptionGroup
  {
    /// <summary>
    /// Compares the option groups.
    /// </summary>
    /// <param name="first">The first option group.</param>
    /// <param name="second">The second option group.</param>
    /// <param name="optionId">The option id.</param>
    /// <returns>True if the option groups specified identically.</returns>
    public virtual bool Compare(TOptionGroup first, TOptionGroup second, string optionId)
    {
      // Only the first group's value decides how the comparison is made: IComparable if it
      // implements it, Equals otherwise.
      return InnerCompare(first.GetValue(optionId), second.GetValue(optionId));
    }

    /// <summary>
    /// Compares the provided parameters.
    /// </summary>
    /// <param name="x">The first parameter.</param>
    /// <param name="y">The second parameter.</param>
    /// <returns>True if the parameters specified identically.</returns>
    protected bool InnerCompare(object x, object y)
    {
      if (x == null)
      {
        return y == null;
      }

      // An IComparable value is compared through CompareTo, so two values that differ but rank
      // equal count as identical. Some CompareTo implementations may throw when y is null or of a
      // different type.
      if (x is IComparable)
      {
        return ((IComparable)x).CompareTo(y) == 0;
      }
      else
      {
        return x.Equals(y);
      }
    }
  }
}
