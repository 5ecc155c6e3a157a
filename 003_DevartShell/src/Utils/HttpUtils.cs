using System.Text;

namespace Devart.Shell.Utils {
  //partial version of class from ASP, adopted for WinForms/Vista
  public static class HttpUtils {
    public static string UrlEncode(string str, Encoding e) {
      if (str == null)
        return null;
      byte[] bytes = e.GetBytes(str);
      // Returns the input array itself when nothing needs encoding.
      byte[] encodedBytes = UrlEncodeBytesToBytesInternal(bytes, 0, bytes.Length, false);
      return Encoding.ASCII.GetString(encodedBytes);
    }

    private static byte[] UrlEncodeBytesToBytesInternal(byte[] bytes, int offset, int count, bool alwaysCreateReturnValue) {
      int num = 0;
      int num2 = 0;
      // First pass counts spaces and unsafe bytes to size the output exactly.
      for (int i = 0; i < count; i++) {
        char ch = (char) bytes[offset + i];
        if (ch == ' ')
          num++;
        else if (!IsSafe(ch))
          num2++;
      }
      if (!alwaysCreateReturnValue && (num == 0) && (num2 == 0))
        return bytes;
      // Spaces stay one byte as '+', each unsafe byte grows to three, e.g. "a b/" becomes "a+b%2f"
      // (6 bytes).
      byte[] buffer = new byte[count + (num2 * 2)];
      int num4 = 0;
      for (int j = 0; j < count; j++) {
        byte num6 = bytes[offset + j];
        char ch2 = (char) num6;
        if (IsSafe(ch2))
          buffer[num4++] = num6;
        else if (ch2 == ' ')
          buffer[num4++] = 0x2b;
        else {
          buffer[num4++] = 0x25;
          buffer[num4++] = (byte) IntToHex((num6 >> 4) & 15);
          buffer[num4++] = (byte) IntToHex(num6 & 15);
        }
      }
      return buffer;
    }
    /// <summary>
    /// Letters, digits and these eight marks pass unescaped.
    /// </summary>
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
    /// Lower-case hex digits, e.g. 11 becomes 'b'.
    /// </summary>
    private static char IntToHex(int n) {
      if (n <= 9)
        return (char)(n + 0x30);
      return (char)((n - 10) + 0x61);
    }
  }
}
