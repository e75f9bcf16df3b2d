/*
 * Converts between Unity colors and six-digit uppercase hex strings in RRGGBB order, with no
 * leading '#'. RGBToHex scales each channel to 0–255 and splits it into two digits through GetHex.
 * HexToRGB reads the digit pairs back through HexToInt and divides by 255. Alpha is dropped when
 * writing and always set to 1 when reading.
 */
using MsgPack;

public class ColorX
{
	public ColorX()
	{
	}

	/// <summary>
	/// Returns the single hex digit for num; num must be 0 to 15, or the string index throws.
	/// </summary>
	private static string GetHex(int num)
	{
		string text = string.Concat(new string[]
		{
			string.Empty,
			"0123456789ABCDEF"[num].ToString()
		});
		return text;
	}

	/// <summary>
	/// Only '0'–'9' and uppercase 'A'–'F' are recognised; lowercase letters and any other character
	/// return -1.
	/// </summary>
	private static int HexToInt(char hexChar)
	{
		char c = hexChar;
		switch (c)
		{
		case '0':
		{
			return 0;
		}
		case '1':
		{
			return 1;
		}
		case '2':
		{
			return 2;
		}
		case '3':
		{
			return 3;
		}
		case '4':
		{
			return 4;
		}
		case '5':
		{
			return 5;
		}
		case '6':
		{
			return 6;
		}
		case '7':
		{
			return 7;
		}
		case '8':
		{
			return 8;
		}
		case '9':
		{
			return 9;
		}
		default:
		{
			switch (c)
			{
			case 'A':
			{
				return 10;
			}
			case 'B':
			{
				return 11;
			}
			case 'C':
			{
				return 12;
			}
			case 'D':
			{
				return 13;
			}
			case 'E':
			{
				return 14;
			}
			case 'F':
			{
				return 15;
			}
			default:
			{
				return -1;
			}
			}
		}
		}
	}

	public static string RGBToHex(UnityEngine.Color color)
	{
		float num = UnityEngine.Mathf.Round(color.r * 255f);
		float num2 = UnityEngine.Mathf.Round(color.g * 255f);
		float num3 = UnityEngine.Mathf.Round(color.b * 255f);
		// The high digit is the rounded value divided by 16 and floored, and the low digit is its
		// remainder; e.g. r = 1 gives 255, so 255/16 floored is 15 'F' and 255 % 16 is 15 'F'. A
		// channel above 1 goes past 255 and makes GetHex index beyond its table.
		string hex = ColorX.GetHex(UnityEngine.Mathf.FloorToInt(num / 16f));
		// Each channel value is rounded before its digits are taken, so both parts of one channel
		// come from the same value.
		string hex2 = ColorX.GetHex(UnityEngine.Mathf.RoundToInt(num) % 16);
		string hex3 = ColorX.GetHex(UnityEngine.Mathf.FloorToInt(num2 / 16f));
		string hex4 = ColorX.GetHex(UnityEngine.Mathf.RoundToInt(num2) % 16);
		string hex5 = ColorX.GetHex(UnityEngine.Mathf.FloorToInt(num3 / 16f));
		string hex6 = ColorX.GetHex(UnityEngine.Mathf.RoundToInt(num3) % 16);
		return hex + hex2 + hex3 + hex4 + hex5 + hex6;
	}

	public static UnityEngine.Color HexToRGB(string color)
	{
		// Reads characters 0–5 as three digit pairs, high digit first, so the string needs at
		// least six characters and no prefix; e.g. "FF8000" gives r = 255/255 = 1, g = 128/255 ≈
		// 0.502 and b = 0.
		float num = ((float)ColorX.HexToInt(color[1]) + (float)ColorX.HexToInt(color[0]) * 16f) / 255f;
		float num2 = ((float)ColorX.HexToInt(color[3]) + (float)ColorX.HexToInt(color[2]) * 16f) / 255f;
		float num3 = ((float)ColorX.HexToInt(color[5]) + (float)ColorX.HexToInt(color[4]) * 16f) / 255f;
		return new UnityEngine.Color
		{
			r = num, 
			g = num2, 
			b = num3, 
			a = 1f
		};
	}
}
