/*
 * Static helpers share one Random for coin flips, bounded integers, doubles and shuffleArray,
 * while ShuffleList draws from a cryptographic generator and swaps from the end of the list
 * inward.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace RenraRix.Common
{
	public static class Maths
	{
		static Random r = new Random();

		/// <summary>
		/// Math.Round sends halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4, and the
		/// text is then parsed back.
		/// </summary>
		public static int ParseInt(this double d)
		{
			return int.Parse(Math.Round(d, 0).ToString());
		}

		public static bool Random()
		{
			return r.Next(2) == 0;
		}

		public static int Random(int max)
		{
			return r.Next(max);
		}

		public static double RandomDouble()
		{
			return r.NextDouble();
		}

		public static void ShuffleList<T>(this IList<T> list)
		{
			var provider = new RNGCryptoServiceProvider();
			int n = list.Count;
			while (n > 1)
			{
				byte[] box = new byte[4];
				do provider.GetBytes(box);
				while (!(BitConverter.ToUInt32(box, 0) < n * (UInt32.MaxValue / n)));
				int k = (int)(BitConverter.ToUInt32(box, 0) % n);
				n--;
				var value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
			provider.Dispose();
		}

		public static void shuffleArray(object[] a)
		{
			int n = a.Length;
			for (int i = 0; i < n; i++)
			{

				object temp = a.GetValue(i);
				// Each position swaps with itself or a later one, so every order is equally likely.
				int r = i + Maths.r.Next(n - i);

				// Swap
				a[i] = a[r];
				a[r] = temp;
			}
		}


	}
}
