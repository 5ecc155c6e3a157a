using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  /// <summary>
  /// Read-only structure that stores set of search results.
  /// Implements IEnumerable interface.
  /// Allows enumeration of results by single-line text description.
  /// </summary>
  public class SearchResults : ISearchResultSet, IEnumerable<IList<ISearchResult>>, System.Collections.IEnumerable
  {
    #region Public properties

    public int MatchedItemsCount
    {
      get { return results.Count; }
    }

    public int ProcessedItemsCount { get; set; }

    /// <summary>
    /// Incomplete set of ste results. Returns true if search operation has been terminated (manualy or by timeout).
    /// </summary>
    public bool Incomplete { get; set; }

    /// <summary>
    /// Returns number of search results (in all files).
    /// </summary>
    public int MatchesCount
    {
      get
      {
        // Special case: If MatchesCount is 0 and MatchedItemsCount is > 0, calculate MatchesCount.
        if (matchesCount == 0)
          foreach (KeyValuePair<string, List<ISearchResult>> list in results)
            matchesCount += list.Value.Count;
        return matchesCount;
      }
    }

    /// <summary>
    /// Returns search result in accordance with index in enumarable structure.
    /// </summary>
    public ISearchResult this[int index]
    {
      get
      {
        int i = 0;
        // In file-names-only mode each index selects a file and returns its first match; otherwise
        // indexes run through every match across all files in dictionary order.
        if (IsFileNamesOnly)
        {
          foreach (List<ISearchResult> item in results.Values)
          {
            if (index == i)
              return item[0];
            i++;
          }
        }
        else
        {
          foreach (List<ISearchResult> item in results.Values)
          {
            if (index < i + item.Count)
              return item[index - i];
            i += item.Count;
          }
        }
        // An index that is out of range returns null instead of throwing.
        return null;
      }
    }

    #endregion

    #region Private fields

    private const string Space = "     ";
    private readonly Dictionary<string, List<ISearchResult>> results = new Dictionary<string, List<ISearchResult>>();
    private int matchesCount;
    private IFindReplaceParameters parameters;

    #endregion

    public SearchResults(FindReplaceOptions options)
    {
      IsFileNamesOnly = (options & FindReplaceOptions.FileNamesOnly) != 0;
    }

    private bool IsFileNamesOnly { get; set; }

    #region Public methods

    /// <summary>
    /// Converts search results to one-line text description.
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      ISearchable target;
      foreach (KeyValuePair<string, List<ISearchResult>> set in results)
      {
        target = null;
        foreach (ISearchResult result in set.Value)
        {
          target = result.Target;
          // Clearing these fields changes the stored results themselves, so their Description
          // falls back to just the moniker.
          if (IsFileNamesOnly)
            result.LocationInfo = result.MatchTextLine = string.Empty;
          sb.AppendLine(result.Description);
          if (IsFileNamesOnly)
            break;
        }
        // The target of the last result in a file, if it is still alive, is given that file's
        // results to track.
        if (target != null)
          target.TrackResults(set.Value);
      }
      sb.Append(results.Count == 0 ? StringsRes.FindAllNoMatches : Footer);
      return sb.ToString();
    }

    private string Footer
    {
      get
      {
        return string.Format(CultureInfo.CurrentCulture, StringsRes.FindAllFooterFormat, MatchesCount)
          + Space + string.Format(CultureInfo.CurrentCulture, StringsRes.FindAllMatchingItemsFormat, MatchedItemsCount)
          + Space + string.Format(CultureInfo.CurrentCulture, StringsRes.FindAllTotalItemsFormat, ProcessedItemsCount);
      }
    }

    /// <summary>
    /// Adds new search result to the set.
    /// </summary>
    /// <param name="result">An object that contains data of search result.</param>
    public void Add(ISearchResult result)
    {
      List<ISearchResult> list;
      // Results are grouped by moniker, so each file gets one list, and every added result counts
      // towards the match total.
      if (!results.TryGetValue(result.Moniker, out list))
      {
        list = new List<ISearchResult>();
        results.Add(result.Moniker, list);
      }
      list.Add(result);
      matchesCount++;
    }

    /// <summary>
    /// Deletes all search results.
    /// </summary>
    public void Clear()
    {
      ISearchResult result;
      foreach (IList<ISearchResult> fileResults in this)
      {
        // Only the first result of each file is checked for a temporary file; deletion errors are
        // ignored so that clearing always completes.
        result = fileResults[0];
        try
        {
          if (!String.IsNullOrEmpty(result.TempFileName) && File.Exists(result.TempFileName))
            File.Delete(result.TempFileName);
        }
        catch { }
      }
      results.Clear();
      matchesCount = 0;
    }

    /// <summary>
    /// Returns set of results in accordance with moniker (file name or path).
    /// </summary>
    public IList<ISearchResult> GetResults(string moniker)
    {
      List<ISearchResult> results;
      return this.results.TryGetValue(moniker, out results) ? results : null;
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator<IList<ISearchResult>> GetEnumerator()
    {
      return results.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return results.Values.GetEnumerator();
    }

    #endregion
  }
}
