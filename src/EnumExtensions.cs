using System;

/// enum用の拡張メソッド
public static class EnumExtensions
{
	/// <summary>
	/// byteからクラスコードに変換
	/// </summary>
	/// <param name='classcode'>
	/// DBのClassCode.
	/// </param>
	/// <returns>
	/// 引数のバイトからクラスコードに変換できたら対応したクラスコード値
	/// </returns>
	public static LANRIVEX.Tables.eCLASS GetClassCode(this byte classcode)
	{
		// Indexes the enum's values in ascending order by the raw byte, so this works as a cast
		// only while the values are contiguous from 0; an index past the end throws
		// IndexOutOfRangeException.
		var values = Enum.GetValues(typeof(LANRIVEX.Tables.eCLASS));
		return (LANRIVEX.Tables.eCLASS)values.GetValue(classcode);
	}
}
