using System;
using System.Collections.Generic;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Specifies the mapping options of a property or field.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field,
    Inherited=true, AllowMultiple = false)]
  public sealed class MappingOptionAttribute : Attribute
  {
    /// <summary>
    /// Duplicate option names passed to the constructor collapse into one entry.
    /// </summary>
    private readonly HashSet<string> options;

    /// <summary>
    /// Initializes a new instance of the <see cref="MappingOptionAttribute"/> class.
    /// </summary>
    /// <param name="options">The options.</param>
    public MappingOptionAttribute(params string[] options)
    {
      // Calling the constructor with an explicit null array throws ArgumentNullException from
      // HashSet.
      this.options = new HashSet<string>(options);
    }

    /// <summary>
    /// Gets collection of the options.
    /// </summary>
    /// <value>Returns collection of the options.</value>
    public HashSet<string> Options
    {
      get
      {
        return options;
      }
    }
  }
}
