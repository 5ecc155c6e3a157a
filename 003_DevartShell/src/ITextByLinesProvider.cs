/*
 * Declares line-indexed text access, start and end points, hidden-line checks and span
 * replacement.
 */
using System.Drawing;

namespace Devart.Shell
{
  public interface ITextByLinesProvider
  {
    string this[int index] { get; }

    Point End { get; }
    
    Point Start { get; }

    bool IsLineHidden(int line);

    string Replace(string replaceWith, TextSpan span);
  }
}
