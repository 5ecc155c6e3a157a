/*
 * Holds a moniker, a TextSpan and start and end offsets that locate text, with mutable properties,
 * shifting and copying.
 */
using System;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Default implementation of ITextAddress.
  /// </summary>
  public class TextAddress : ITextAddress, ICloneable
  {
    public TextAddress(string moniker, TextSpan textSpan, int startOffset, int endOffset)
    {
      Moniker = moniker;
      TextSpan = textSpan;
      StartOffset = startOffset;
      EndOffset = endOffset;
    }

    public string Moniker { get; set; }
    public TextSpan TextSpan { get; set; }
    public int StartOffset { get; set; }
    public int EndOffset { get; set; }
    public int OwnStartOffset { get; set; }

    /// <summary>
    /// Returns a new address with the span shifted by dx and dy and both offsets moved by doffset.
    /// OwnStartOffset is copied unchanged.
    /// </summary>
    public TextAddress Move(int dx, int dy, int doffset)
    {
      return new TextAddress(Moniker, TextSpan.Shift(dx, dy), StartOffset + doffset,
        EndOffset + doffset) { OwnStartOffset = OwnStartOffset };
    }

    #region ICloneable Members

    public object Clone()
    {
      // Builds a fresh TextSpan from the original Start and End rather than reusing the span
      // value.
      return new TextAddress(Moniker, new TextSpan(TextSpan.Start, TextSpan.End), StartOffset,
        EndOffset) { OwnStartOffset = OwnStartOffset };
    }

    #endregion
  }
}
