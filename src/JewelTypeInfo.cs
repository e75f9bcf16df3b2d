/// <summary>
/// Holds one row of jewel type data (jewel type, option type, rarity, base power and per-level
/// evolve power), filled once by Initialize from five values or from a comma-separated line.
/// </summary>
public class JewelTypeInfo
{
	public enum eOptionType : int
	{
		Main = 0,
		Sub,
		Random,
	}
	
	public JewelTypeInfo( ushort jewel, ushort option, ushort gemRarity, ushort power, ushort evolve )
	{
		Initialize(jewel, option, gemRarity, power, evolve);
	}

	public JewelTypeInfo():this( 0, 0, 0, 0, 0 )
	{
	}

	public JewelTypeInfo( string parseStr )
	{
		// An empty line, or one whose first field is "//", returns before Initialize, so every
		// property stays zero.
		if ( parseStr == string.Empty ) {
			return;
		}

		string[] parse = parseStr.Split(new char[]{','});
		// Check commenct column
		if ( parse[0] == "//" ) {
			return;
		}

		if ( parse.Length < 5 ) {
			Initialize( 0, 0, 0, 0, 0 );
			TriLogger.LogError("this JewelTypeData cant use!!");
		}
		else {
			// Fields past the fifth are ignored, and ushort.Parse throws on any field that is not
			// a whole number from 0 to 65535.
			Initialize(
				    ushort.Parse( parse[0] ),
				    ushort.Parse( parse[1] ),
				    ushort.Parse( parse[2] ),
				    ushort.Parse( parse[3] ),
				    ushort.Parse( parse[4] )
			    );
		}
	}

	public ushort JewelType { get; protected set; }
	public ushort OptionType { get; protected set; }
	public ushort Rarity { get; protected set; }
	public ushort BasePower { get; protected set; }
	public ushort EvolvePower { get; protected set; }

	private void Initialize( ushort jewel, ushort option, ushort gemRarity, ushort power, ushort evolve )
	{
		JewelType = jewel;
		OptionType = option;
		Rarity = gemRarity;
		BasePower = power;
		EvolvePower = evolve;
	}
	
}
