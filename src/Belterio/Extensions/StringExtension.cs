/*
 * Extension methods for regex substitution, separator normalization and case conversion. Every
 * Gsub overload ends in Regex.Replace, and the string-pattern overloads build a Regex and pass it
 * to the Regex overloads. Camelize chains several helpers. DivideIntoWords inserts a space before
 * each uppercase letter that follows a non-uppercase word character. The result is split on space,
 * full-width space, hyphen and underscore, and each piece is capitalized and joined.
 * ToSnakeCaseFromCamelCase works on its own with a single lookbehind regex.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace Belterio.Extensions
{
	public static class StringExtension
	{
		public static string Capitalize(this string source) {
			// An empty string stays empty, and a single character is uppercased. Otherwise the
			// rest is lowercased, so "hELLO" becomes "Hello" and inner capitals are lost unless
			// the string is split first.
			return source.Length <= 1 ? source.ToUpper() 
				: char.ToUpper(source[0]) + source.Substring(1, source.Length - 1).ToLower();
		}

		/// <summary>正規表現による置換文字列</summary>
		/// <param name="source">入力文字列</param>
		/// <param name="r">正規表現クラス</param>
		/// <param name="replacement">置換する文字列</param>
		/// <returns>置換後の文字列</returns>
		public static string Gsub(this string source, Regex r, string replacement) {
			return r.Replace (source, replacement);
		}

		/// <summary>正規表現による置換文字列</summary>
		/// <param name="source">入力文字列</param>
		/// <param name="r">正規表現クラス</param>
		/// <param name="m">置換する文字列<see cref="System.Text.RegularExpressions.MatchEvaluator"/>で獲得する</param>
		/// <returns>置換後の文字列</returns>
		public static string Gsub(this string source, Regex r, MatchEvaluator m) {
			return r.Replace (source, m);
		}

		/// <summary>正規表現による置換文字列</summary>
		/// <param name="source">入力文字列</param>
		/// <param name="pattern">パターン</param>
		/// <param name="replacement">置換する文字列</param>
		/// <returns>置換後の文字列</returns>
		public static string Gsub(this string source, string pattern, string replacement) {
			// A new Regex is built from the pattern on every call.
			return Gsub (source, new Regex (pattern), replacement);
		}

		/// <summary>正規表現による置換文字列</summary>
		/// <param name="source">入力文字列</param>
		/// <param name="pattern">パターン</param>
		/// <param name="m"><see cref="System.Text.RegularExpressions.MatchEvaluator"/>によるデリゲート</param>
		/// <returns>置換後の文字列</returns>
		public static string Gsub(this string source, string pattern, MatchEvaluator m) {
			return Gsub (source, new Regex (pattern), m);
		}

		/// <summary>半角スペース、全角スペース、ハイフンは'_'置き換える</summary>
		public static string ReplaceSeparatorToUnderscore(this string source) {
			// The hyphen comes last in the class, so it is matched literally rather than read as a
			// range.
			return source.Gsub ("[ 　-]", "_");
		}

		private static string DivideIntoWords(this string source, string separator = " ")
		{
			// "[\w-[A-Z]]" is .NET character-class subtraction: a word character other than A-Z.
			// For example, "userID" becomes "user ID", and the "D" after "I" is not split.
			return source.Gsub("([\\w-[A-Z]])([A-Z])", string.Format("$1{0}$2", separator));
		}

		static string Combine(this IEnumerable<string> source, string separator = "")
		{
			return String.Join (separator, source.ToArray ());
		}

		public static string Camelize(this string source)
		{
			var separators = " 　-_".ToCharArray ();
			// Consecutive separators give empty pieces, which Capitalize leaves empty, so
			// "foo__bar" becomes "FooBar" and "userID" becomes "UserId".
			return source.DivideIntoWords (" ").Split (separators)
				.Select (s => s.Capitalize ())
				.Combine (String.Empty);
		}

		/// <summary>
		/// キャメルケースをスネークケースへ変換する
		/// </summary>
		public static string ToSnakeCaseFromCamelCase(this string source)
		{
			// The lookbehind keeps an underscore off the front. Each capital starts its own match,
			// so "PlayerHp2" becomes "player_hp_2" and "HTTPServer" becomes "h_t_t_p_server".
			return Regex.Replace(source, "(?<=.)(([A-Z][a-z]*)|[0-9]+)", "_$1").ToLower();
		}
	}
}
