using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  /// <summary>
  /// Read-only structure that describes single search result.
  /// </summary>
  /// <remarks>
  /// Important: SearchResult retains Weak References on ISearchable objects.
  /// Avoid long-term retaining of such results even in the void mode
  /// </remarks>
  public class SearchResult : TextAddress, ISearchResult
  {
    private const string DefaultDescriptionFormat = "{0} ({1}):{2}";

    private WeakReference target;
    private List<int> viewLocation;
    private string description;
    
    /// <summary>
    /// Constructor of SearchResult object.
    /// </summary>
    public SearchResult(ISearchable target, TextSpan textSpan, string matchTextLine)
      : this(target, textSpan, matchTextLine, (textSpan.Top + 1).ToString(CultureInfo.InvariantCulture)) { }

    /// <summary>
    /// Constructor of SearchResult object. Results found in a plain string have no target.
    /// </summary>
    public SearchResult(ISearchable target, TextSpan textSpan, string matchTextLine, string locationInfo)
      : base(target?.Moniker, textSpan, 0, 0)
    {
      Target = target;
      MatchTextLine = matchTextLine;
      LocationInfo = locationInfo;
      DocumentView = target?.DocumentView;
      EditorFactoryId = target?.EditorFactoryId ?? Guid.Empty;
    }

    #region Public properties

    /// <summary>
    /// Additional array of location values. Used for viewing.
    /// Depends on document type.
    /// Default value is equal to the TextSpan.
    /// </summary>
    public List<int> ViewLocation
    {
      get { return viewLocation; }
      // The value is copied into a new list, so later changes to the caller's list do not show up
      // here; a null value throws.
      set { viewLocation = new List<int>(value); }
    }

    /// <summary>
    /// Zero-based column number of position in viewing file.
    /// </summary>
    public int ColumnNumber { get; set; }

    /// <summary>
    /// String description of search result.
    /// </summary>
    public string Description
    {
      get
      {
        // An empty or null description is replaced by the default one, so setting it to an empty
        // string restores the formatted text.
        if (string.IsNullOrEmpty(description))
          description = DefaultDescription;
        return description;
      }
      set { description = value; }
    }

    /// <summary>
    /// One-line text description of search result.
    /// </summary>
    public string MatchTextLine { get; set; }

    /// <summary>
    /// String identifier of editor's view.
    /// </summary>
    public string DocumentView { get; private set; }

    /// <summary>
    /// Identifier of editor to be activated for this search result.
    /// </summary>
    public Guid EditorFactoryId { get; private set; }

    /// <summary>
    /// Weak link to the searchable object.
    /// </summary>
    public ISearchable Target
    {
      // Returns null once the searchable object has been collected; a result never keeps its
      // target alive.
      get { return target.IsAlive ? target.Target as ISearchable : null; }
      private set { target = new WeakReference(value); }
    }

    /// <summary>
    /// Location info.
    /// </summary>
    public string LocationInfo { get; set; }

    /// <summary>
    /// Current state of search result.
    /// </summary>
    public SearchResultState State { get; set; }

    /// <summary>
    /// Full path to the temporary file.
    /// Is used to view search results.
    /// </summary>
    public string TempFileName { get; set; }

    #endregion

    private string DefaultDescription
    {
      get
      {
        // Without location info only the moniker is shown, as in file-names-only mode, where
        // ToString clears both fields.
        return !String.IsNullOrEmpty(LocationInfo)
          ? string.Format(CultureInfo.CurrentCulture, DefaultDescriptionFormat, Moniker, LocationInfo, MatchTextLine)
          : Moniker;
      }
    }
  }
}
