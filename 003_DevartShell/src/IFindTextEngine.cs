namespace Devart.Shell
{
  /// <summary>
  /// Find returns a position in text, searching forward from startIndex (a backward search covers
  /// the whole text); MatchValue then holds the matched text.
  /// </summary>
  internal interface IFindTextEngine
  {
    int Find(string text, int startIndex);

    string MatchValue { get; }

    string ReplaceWith { get; }
  }
}
