namespace Devart.Shell
{
  /// <summary>
  /// Find returns a position in text; MatchValue then holds the matched text.
  /// </summary>
  internal interface IFindTextEngine
  {
    int Find(string text);

    string MatchValue { get; }

    string ReplaceWith { get; }
  }
}
