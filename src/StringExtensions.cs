/*
 * Helpers that strip CR, LF, tab and space characters, and split text on commas.
 */
using System;

public static class StringExtensions {
  public static string DeleteInvisibleCharacter(this string s) {
    return s
      .Replace("\r", string.Empty)
      .Replace("\n", string.Empty)
      .Replace("\t", string.Empty)
      .Replace(" ", string.Empty);
  }

  public static string[] ParseCSV(this string text) {
    // The split is plain, so quoted fields containing commas are divided too.
    return text.Split(',');
  }
}
