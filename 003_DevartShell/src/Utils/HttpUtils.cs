/*
 * Percent-encodes text for URLs. The string is converted to bytes with the given encoding. Spaces
 * become '+', letters, digits and the marks ' ( ) * - . _ ! stay unchanged, and every other byte,
 * including any byte above 0x7F, becomes '%' followed by two lowercase hex digits.
 */
using System.Text;

namespace Devart.Shell.Utils {
  //partial version of class from ASP, adopted for WinForms/Vista
  public static class HttpUtils {
    public static string UrlEncode(string str, Encoding e) {
      if (str == null)
        return null;
      byte[] bytes = e.GetBytes(str);
      byte[] encodedBytes = UrlEncodeBytesToBytesInternal(bytes, 0, bytes.Length, false);
      return Encoding.ASCII.GetString(encodedBytes);
    }

    /// <summary>
    /// The first pass counts bytes so the output can be sized exactly: each unsafe byte grows by
    /// two while a space stays one byte, so "a b/" needs 6 bytes and becomes "a+b%2f". With nothing
    /// to encode, the input array itself is returned.
    /// </summary>
    private static byte[] UrlEncodeBytesToBytesInternal(byte[] bytes, int offset, int count, bool alwaysCreateReturnValue) {
      int spaceCount = 0;
      int unsafeCount = 0;
      for (int i = 0; i < count; i++) {
        char ch = (char) bytes[offset + i];
        if (ch == ' ')
          spaceCount++;
        else if (!IsSafe(ch))
          unsafeCount++;
      }
      if (!alwaysCreateReturnValue && (spaceCount == 0) && (unsafeCount == 0))
        return bytes;
      byte[] buffer = new byte[count + (unsafeCount * 2)];
      int outIndex = 0;
      for (int j = 0; j < count; j++) {
        byte currentByte = bytes[offset + j];
        char ch = (char) currentByte;
        if (IsSafe(ch))
          buffer[outIndex++] = currentByte;
        else if (ch == ' ')
          buffer[outIndex++] = 0x2b;
        else {
          buffer[outIndex++] = 0x25;
          buffer[outIndex++] = (byte) IntToHex((currentByte >> 4) & 15);
          buffer[outIndex++] = (byte) IntToHex(currentByte & 15);
        }
      }
      return buffer;
    }
    private static bool IsSafe(char ch) {
      if ((((ch >= 'a') && (ch <= 'z')) || ((ch >= 'A') && (ch <= 'Z'))) || ((ch >= '0') && (ch <= '9')))
        return true;
      switch (ch) {
        case '\'':
        case '(':
        case ')':
        case '*':
        case '-':
        case '.':
        case '_':
        case '!':
          return true;
      }
      return false;
    }

    /// <summary>
    /// Maps 0–9 to '0'–'9' and 10–15 to lowercase 'a'–'f'; for example 15 gives 0x61 + 5, which is
    /// 'f'.
    /// </summary>
    private static char IntToHex(int n) {
      if (n <= 9)
        return (char)(n + 0x30);
      return (char)((n - 10) + 0x61);
    }
  }
}
