// Stand-in for UniLinq (Unity's own copy of the LINQ to Objects operators): each operator the game
// calls hands on to System.Linq.Enumerable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using L = System.Linq.Enumerable;

namespace UniLinq
{
	public static class Enumerable
	{
		public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return L.Where(source, predicate); }
		public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return L.Select(source, selector); }
		public static IEnumerable<TResult> SelectMany<T, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TResult>> selector) { return L.SelectMany(source, selector); }
		public static T First<T>(this IEnumerable<T> source) { return L.First(source); }
		public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return L.First(source, predicate); }
		public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return L.FirstOrDefault(source, predicate); }
		public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return L.Any(source, predicate); }
		public static int Count<T>(this IEnumerable<T> source) { return L.Count(source); }
		public static long Sum<T>(this IEnumerable<T> source, Func<T, long> selector) { return L.Sum(source, selector); }
		public static List<T> ToList<T>(this IEnumerable<T> source) { return L.ToList(source); }
		public static T[] ToArray<T>(this IEnumerable<T> source) { return L.ToArray(source); }
		public static bool Contains<T>(this IEnumerable<T> source, T value) { return L.Contains(source, value); }
		public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return L.OrderBy(source, keySelector); }
		public static IOrderedEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return L.OrderByDescending(source, keySelector); }
		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source) { return L.Distinct(source); }
		public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second) { return L.Concat(first, second); }
		public static IEnumerable<T> AsEnumerable<T>(this IEnumerable<T> source) { return source; }
		public static IEnumerable<T> Cast<T>(this IEnumerable source) { return L.Cast<T>(source); }
	}
}
