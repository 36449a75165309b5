/*
 * Formats large numbers for display. FormatFull prints the whole number with digit grouping up to
 * a limit, and beyond it FormatFourLength shortens the number to one decimal plus a letter suffix
 * from formatUnit.
 */
using UnityEngine;

using System;

namespace VelriNex
{
	public static class Math
	{

		/// <summary>
		/// The index is the number of divisions by 1000 that FormatFourLength made. Index 1 (empty)
		/// is for values under 1000, index 2 (A) is for thousands, and so on up to index 27 (Z).
		/// </summary>
		public static string[] formatUnit = new string[]
			                                {
			                                       "",
			                                "",
			                                "A",
			                                "B",
			                                "C",
			                                "D",
			                                "E",
			                                "F",
			                                "G",
			                                "H",
			                                "I",
			                                "J",
			                                "K",
			                                "L",
			                                "M",
			                                "N",
			                                "O",
			                                "P",
			                                "Q",
			                                "R",
			                                "S",
			                                "T",
			                                "U",
			                                "V",
			                                "W",
			                                "X",
			                                "Y",
			                                "Z"
		                                };

		public static string FormatFourLength (double x)
		{
			
			// 単位別に短くする
			int u = 0;
			
			// Divides by 1000 until the integer part is 0, so u counts the divisions. For example,
			// 1234567 ends as 0.001234567 with u = 3, and 500 ends as 0.5 with u = 1.
			do {
				x /= 1000;
				u++;
			} while (System.Math.Floor (x) != 0);
			// Keeps one truncated decimal of the value divided by 1000^(u-1): 0.001234567 →
			// 12.34567 → 12 → 1.2, shown as 1.2B. It truncates rather than rounds, so 1999 gives
			// 1.9A.
			x *= 10000;
			x = System.Math.Floor (x);
			x /= 10;
			// From u = 28 there is no letter left, so the number is followed by ? and its default
			// formatting instead.
			if (formatUnit.Length <= u) {
				return x.ToString () + "?";
			}
			return x.ToString ("0.0") + formatUnit [u];
		}

		public static string FormatFull (double x, double limitFullDispNum = 1000000000000.0)
		{

			// Only values strictly above the limit (default 1e12) are shortened. At or below it,
			// the number is grouped with no decimals and any fraction is rounded, so 1234567.8
			// prints as 1,234,568 where the comma is the group separator.
			if(limitFullDispNum < x){
				return FormatFourLength(x);
			}
			return string.Format("{0:#,0}",x);
		}
	}
}
