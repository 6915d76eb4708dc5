/*
 * Extension helpers for WPF and general text work: ordinal substring search and slicing, trimming
 * of line endings and characters, number extraction and parsing, casing, wrapping in parentheses
 * or XML tags, and building brushes from colour strings. Most methods are independent one-step
 * transformations. A few build on each other: BetweenFirstAndLast and BetweenLastAndLast use
 * LastIndexOfOrdinal, GetStrokes uses RemoveStrokeEndings, ToContrastBrush uses
 * ToContrastBrushString, and ParseDouble uses ReplaceFirst. Nothing is stored between calls except
 * what the unshown BrushCache keeps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Newtonsoft.Json;

namespace Common
{
  /// <summary>
  /// Every member is marked NoInlining, so the JIT keeps each one as a separate call rather than
  /// copying its body into callers.
  /// </summary>
  public static class StringExtensions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsValidGuid(this string str)
    {
      return Guid.TryParse(str, out Guid _);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ReplaceFirst(this string str, string before, string after)
    {
      // before must occur in str: the index found here is used unchecked by Remove and Insert, so
      // only the first ordinal match is swapped, e.g. "a-b-c" with "-" to "+" gives "a+b-c".
      int firstIndex = str.IndexOf(before, StringComparison.Ordinal);

      str = str.Remove(firstIndex, before.Length);

      return str.Insert(firstIndex, after);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CutLastChars(this string str, int length)
    {
      // Null or empty input is returned as is, but length must not exceed str.Length or Remove
      // throws.
      if (!string.IsNullOrEmpty(str))
        return str.Remove(str.Length - length, length);

      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CutLastChar(this string str)
    {
      if (!string.IsNullOrEmpty(str))
        return str.Remove(str.Length - 1, 1);

      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToLowerExceptFirst(this string str)
    {
      if (string.IsNullOrEmpty(str))
        return str;

      // Lowercasing the whole string first and then uppercasing only the first character gives,
      // for example, "hELLO" becoming "Hello".
      str = str.ToLower();

      string firstChar = str.Substring(0, 1).ToUpper();
      str = str.Remove(0, 1);

      return firstChar + str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string InScopes(this string str, bool withSpace = false)
    {
      // The check trims the input, but the result does not, so " (x) " comes back unchanged while
      // "x" with withSpace becomes "( x )"; the null pieces concatenate as empty text.
      if (str.IsInScopes())
        return str;

      return "(" + (withSpace ? " " : null) + str + (withSpace ? " " : null) + ")";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsInScopes(this string str)
    {
      return str.Trim().StartsWith("(") && str.Trim().EndsWith(")");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<int> GetOnlyNumeric(this string str)
    {
      var result = new List<int>();

      // Each pass takes the first run of digits and then deletes every copy of that run, so
      // "a7b7c42" yields [7, 42] with the repeated 7 reported once.
      string digit = Regex.Match(str, "\\d+").Value;

      while (!string.IsNullOrEmpty(digit))
      {
        result.Add(int.Parse(digit));
        str = str.Replace(digit, "");

        digit = Regex.Match(str, "\\d+").Value;
      }

      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int CountOf(this string str, char charToCheck)
    {
      // Characters are counted one by one and the 64-bit count is cast to int.
      return (int)str.LongCount(c => c == charToCheck);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string FromLastToEnd(this string str, string lastStr)
    {
      // Returns the text after the last occurrence, e.g. "a/b/c" with "/" gives "c", while
      // FromFirstToEnd gives "b/c".
      return str.Substring(str.LastIndexOf(lastStr) + lastStr.Length);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string FromFirstToEnd(this string str, string firstStr)
    {
      return str.Substring(str.IndexOf(firstStr) + firstStr.Length);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveLast(this string str, int count)
    {
      // count must be between 0 and str.Length or Remove throws; unlike CutLastChars there is no
      // null or empty check.
      return str.Remove(str.Length - count, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string BetweenFirstAndNext(this string str, string first, string next, int startIndex = 0)
    {
      // Returns null when either delimiter is missing; next is searched only after the end of
      // first, so "[a][b]" with "[" and "]" gives "a".
      int firstIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);
      if (firstIndex == -1)
        return null;

      int firstStrEnd = firstIndex + first.Length;
      int secondIndex = str.IndexOf(next, firstStrEnd, StringComparison.Ordinal);
      if (secondIndex == -1)
        return null;

      return str.Substring(firstStrEnd, secondIndex - firstStrEnd);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetNextWord(this string str, string startStr)
    {
      if (!string.IsNullOrEmpty(startStr))
        str = str.Substring(str.IndexOf(startStr, StringComparison.Ordinal) + startStr.Length);

      int spacePos = str.IndexOf(" ", StringComparison.Ordinal);

      if (spacePos == -1)
        return str;

      return str.Substring(0, spacePos);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string BetweenFirstAndLast(this string str, string first, string last, int startIndex = 0)
    {
      int firstIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);
      if (firstIndex == -1)
        return null;

      int firstStrEnd = firstIndex + first.Length;
      // last is searched from the end of the whole string, regardless of startIndex, so "f(g(x))"
      // with "(" and ")" gives "g(x)"; a missing last makes Substring throw.
      int lastIndex = str.LastIndexOfOrdinal(last);

      return str.Substring(firstStrEnd, lastIndex - firstStrEnd);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string BetweenLastAndLast(this string str, string last1, string last2)
    {
      // Both markers are located from the end, and last1 must precede last2, e.g. "a<b>c<d>" with
      // "<" and ">" gives "d".
      int first = str.LastIndexOfOrdinal(last1) + last1.Length;
      int second = str.LastIndexOfOrdinal(last2);
      return str.Substring(first, second - first);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool EndsWithInteger(this string str)
    {
      if (string.IsNullOrWhiteSpace(str))
        throw new ArgumentException("Value cannot be null or whitespace.", "str");

      // Only the final character is checked, so "v2" counts and "2v" does not; null or whitespace
      // input throws.
      return str[str.Length - 1].IsDigit();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int IndexOfOrdinal(this string str, string subStr, int startIndex = 0)
    {
      return str.IndexOf(subStr, startIndex, StringComparison.Ordinal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int IndexOfOrdinalNoCase(this string str, string subStr, int startIndex = 0)
    {
      return str.IndexOf(subStr, startIndex, StringComparison.OrdinalIgnoreCase);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int LastIndexOfOrdinal(this string str, string subStr, int? startIndex = null)
    {
      // Without startIndex, the backward search starts at str.Length.
      return str.LastIndexOf(subStr, startIndex ?? str.Length, StringComparison.Ordinal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool StartsWithOrdinal(this string str, string subStr)
    {
      return str.StartsWith(subStr, StringComparison.Ordinal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool StartsWithOrdinalNoCase(this string str, string subStr)
    {
      return str.StartsWith(subStr, StringComparison.OrdinalIgnoreCase);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string Remove(this string str, string str2remove)
    {
      return str?.Replace(str2remove, "");
    }

    /// <summary>
    /// Если ставить 2 точки (например 3..5), то распарсит 3. Не распарсит 5.
    /// Сдвигает строку на со startingSubStr возвращает распарсеный currency после startingSubStr
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ParseDouble(this string str, int index = 0, string startingSubStr = null)
    {
      // index first drops a prefix; startingSubStr then moves the start to its first match and
      // returns 0 if it is absent.
      if (index != 0)
        str = str.Substring(index);

      if (startingSubStr != null)
      {
        int roteIndex = str.IndexOf(startingSubStr, StringComparison.Ordinal);

        if (roteIndex == -1)
          return 0;
        
        str = str.Substring(roteIndex);
      }

      var str_enumerator = str.GetEnumerator();

      string str_parsing = null;
      double result = 0;
      bool parsingStarted = false;
      while (str_enumerator.MoveNext())
      {
        // Characters before the first digit are skipped; after parsing starts, characters accepted
        // by IsPointOrComma are kept and anything else ends parsing with the last good value.
        if (!char.IsDigit(str_enumerator.Current) && (!parsingStarted || !str_enumerator.Current.IsPointOrComma()))
        {
          if (parsingStarted)
            return result;

          continue;
        }

        if (!parsingStarted)
          parsingStarted = true;

        str_parsing += str_enumerator.Current;

        // A trailing separator is not parsed on its own; the value is only re-parsed when the next
        // digit arrives.
        if (str_enumerator.Current.IsPointOrComma())
          continue;

        // A leading "0," is rewritten to "0." for the invariant culture, so "0,5" parses as 0.5
        // rather than using the comma as a thousands separator.
        if (str_parsing.Length > 1 && (str_parsing[1] == ',' && str_parsing[0] == '0'))
          str_parsing = str_parsing.ReplaceFirst("0,", "0.");

        // A failed parse keeps the previous value, so parsing stops at the longest prefix that
        // parsed.
        if (!double.TryParse(str_parsing, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsed))
          return result;

        result = parsed;
      }

      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ParseDouble(this string str, string startStr)
    {
      return str.ParseDouble(0, startStr);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetLastWord(this string str)
    {
      int spaceLastIndex = str.LastIndexOf(" ", StringComparison.Ordinal) + 1;

      // проверка в случае если слово последнее
      if (spaceLastIndex == 0)
        return str;

      // A trailing space yields an empty string, since nothing follows the last space.
      return str.Substring(spaceLastIndex, str.Length - spaceLastIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveFirstStroke(this string str)
    {
      // With no "\n", IndexOf gives -1 and the +1 turns it into a zero-length removal, leaving the
      // string intact.
      return str.Remove(0, str.IndexOf("\n", StringComparison.Ordinal) + 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] GetBytes(this string str)
    {
      // Copies the raw UTF-16 code units, two bytes per char in the machine's byte order, so "AB"
      // gives 4 bytes; no encoding is applied.
      var bytes = new byte[str.Length * sizeof(char)];
      Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
      return bytes;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> GetStrokes(this string str)
    {
      // Splitting on '\n' alone and then stripping a trailing '\r' handles both LF and CRLF text:
      // "a\r\nb" gives ["a", "b"], and a final newline leaves a last empty entry.
      var arr = new List<string>(str.Split('\n'));

      for (int i = 0; i < arr.Count; i++)
        arr[i] = arr[i].RemoveStrokeEndings();

      return arr;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> GetStrokes(this StringBuilder stringBuilder)
    {
      var arr = new List<string>(stringBuilder.ToString().Split('\n'));

      for (int i = 0; i < arr.Count; i++)
        arr[i] = arr[i].RemoveStrokeEndings();

      return arr;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SaveIntoFile(this string str, string path)
    {
      FileHelper.CreateIfNotExists(path);
      // The file is overwritten in full, after FileHelper.CreateIfNotExists has been called for
      // the path.
      System.IO.File.WriteAllText(path, str);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ToInt(this string str)
    {
      // Surrounding whitespace is trimmed first, and Convert.ToInt32 uses the current culture.
      return Convert.ToInt32(str.Trim());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Brush ToBrush(this string str, double opacity)
    {
      Brush brush = null;

      // The converted brush is cloned before opacity is set, so the change applies to a separate
      // instance, and Freeze then makes it immutable and usable across threads.
      if (str != null)
        brush = (Brush)new BrushConverter().ConvertFromString(str);

      if (brush != null)
      {
        brush = brush.Clone();
        brush.Opacity = opacity;
        brush.Freeze();
      }

      return brush;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Brush ToBrush(this string str)
    {
      // Null or whitespace gives null; other strings are resolved through the shared
      // BrushCache.Default rather than a new converter call.
      return string.IsNullOrWhiteSpace(str) ? null : BrushCache.Default.GetBrush(str);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Brush ToContrastBrush(this string str)
    {
      return str == null ? null : (Brush)new BrushConverter().ConvertFromString(str.ToContrastBrushString());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToContrastBrushString(this string str)
    {
      if (str == null)
        return null;

      var color = (Color)ColorConverter.ConvertFromString(str);
      // Counting the perceptive luminance - human eye favors green color
      return 0.2126 * color.ScR + 0.7152 * color.ScG + 0.0722 * color.ScB < 0.5
        ? "#FFD8D8D8"
        : "#FF2D2D2D";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static double ToDouble(this string str)
    {
      // The invariant culture fixes '.' as the decimal separator, e.g. "1.5" gives 1.5 on any
      // machine.
      return Convert.ToDouble(str, CultureInfo.InvariantCulture);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PackIntoXmlNode(this string str, string nodeName)
    {
      // str is inserted verbatim, without escaping, so any markup in it becomes part of the node
      // content.
      return "<" + nodeName + ">" + str + "</" + nodeName + ">";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string PackIntoRootNode(this string str)
    {
      return "<root>" + str + "</root>";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveStrokeEndings(this string str)
    {
      // A lone "\n" or "\r" is stripped too, so an empty line of CRLF text becomes "".
      if (str.Length < 2)
        return str.Trim('\r', '\n');

      // Only one line ending is removed: a trailing CRLF, LF or CR, e.g. "a\r\n" becomes "a".
      var lastChar = str[str.Length - 1];

      if (lastChar == '\n')
      {
        if (str[str.Length - 2] == '\r')
          return str.Substring(0, str.Length - 2);

        return str.Substring(0, str.Length - 1);
      }

      if (lastChar == '\r')
        return str.Substring(0, str.Length - 1);
      
      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveChar(this string str, char c)
    {
      return str?.Replace(c.ToString(), string.Empty);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<char> CharsFrom(this string str, int index)
    {
      // Lazily yields the characters from index to the end; an index at or past Length yields
      // nothing.
      for (int i = index; i < str.Length; i++)
        yield return str[i];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveSpaces(this string str)
    {
      return str.Replace(" ", string.Empty);
    }

    /// <summary>
    /// Remove Unicode BOM (Byte-Order Mark)
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string RemoveBOM(this string str)
    {
      const char BOM = (char)0xFEFF;

      // Only a single U+FEFF at position 0 is removed; marks elsewhere in the string stay.
      if (!string.IsNullOrEmpty(str) && str[0] == BOM)
        return str.Remove(0, 1);

      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CutOverflow(this string str, int maxCharsCount)
    {
      // Strings shorter than maxCharsCount are kept; a string exactly that long still gets "..."
      // appended, and "abcdef" with 4 gives "abcd...".
      if (str.Length < maxCharsCount)
        return str;

      return str.Substring(0, maxCharsCount) + "...";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToTitleCase(this string str)
    {
      // Splitting on spaces and hyphens, and rejoining with single spaces, turns "new-york CITY"
      // into "New York CITY": all-uppercase words are kept as acronyms.
      string[] words = str.Split(new string[] { " ", "-" }, StringSplitOptions.RemoveEmptyEntries);
      for (int i = 0; i < words.Length; i++)
      {
        string word = words[i];
        words[i] = word == word.ToUpper() ? word : word.Substring(0, 1).ToUpper() + word.Substring(1).ToLower();
      }

      return string.Join(" ", words);
    }
  }
}
