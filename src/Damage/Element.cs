using System;

namespace Damage
{
	internal class Element
	{
		public static bool IsWeak(byte src, byte dest)
		{
			// Element 0 counts as no element and is never weak or weak-against.
			if (src  == 0) { return false; }
			if (dest == 0) { return false; }

			return dest == Weak(src);
		}

		/// <summary>
		/// Throws for any element outside 1..5, so check for 0 before calling.
		/// </summary>
		public static byte Weak(byte element)
		{
			switch (element)
			{
				case 1: return 3;
				case 2: return 1;
				case 3: return 2;
				case 4: return 5;
				case 5: return 4;
			}

			throw new Exception("invalid element " + element);
		}

		public static bool IsStrong(byte src, byte dest)
		{
			switch (src)
			{
				case 1: return dest == 2;
				case 2: return dest == 3;
				case 3: return dest == 1;
				// The mirror of IsWeak(dest, src): 1, 2 and 3 form a cycle, and 4 and 5 are
				// strong against each other.
				case 4: return dest == 5;
				case 5: return dest == 4;
			}

			return false;
		}
	}
}
