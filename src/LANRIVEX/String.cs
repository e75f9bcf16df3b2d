/*
 * Resolves numeric or string message ids to text from the shared strings table
 * G.stringsParamHolder, reading column 1 of the matching row. The static helpers wrap the two
 * constructors, and the element and species maps turn enum values into message ids before the
 * lookup.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX
{
	namespace Tables
	{
		/// <summary>
		/// Inside this namespace the name String means this class, while the lowercase keyword
		/// string still means System.String.
		/// </summary>
		public class String {

			public String( uint id ){
				this.string_id = id;
				this.message = G.stringsParamHolder.Param<string>( string_id , 1 );
			}

			/// <summary>
			/// The string id is first turned into a numeric id by NyIDParser, then looked up in the
			/// same way as the uint overload.
			/// </summary>
			public String( string strid ){
				this.string_id = NyIDParser.MessageIDFromString(strid);
				this.message = G.stringsParamHolder.Param<string>( string_id , 1 );
			} 

			#region element

			private static Dictionary<eSUBATTRIBUTE,uint> elementWords = 
				new Dictionary<eSUBATTRIBUTE, uint>(){
				{eSUBATTRIBUTE.NONE,	0},
				{eSUBATTRIBUTE.FIRE, 	85568},
				{eSUBATTRIBUTE.WATER, 	85569},
				{eSUBATTRIBUTE.TREE, 	85570},
				{eSUBATTRIBUTE.LIGHT, 	85571},
				{eSUBATTRIBUTE.DARK, 	85572},
			};


			public static string GetElementString( eSUBATTRIBUTE element ){
				// An enum value missing from the map and one mapped to 0 both yield an empty
				// string without any table lookup; GetSpeciesString follows the same rule.
				if (!elementWords.ContainsKey (element)) {
					return string.Empty;
				}
				if ( elementWords[element] == 0 ){
					return string.Empty;
				}
				return ConvertString(elementWords[element]);
			}

			private static Dictionary<eSPECIES,uint> speciesWords = 
				new Dictionary<eSPECIES, uint>(){
				{eSPECIES.NONE,		0},
				{eSPECIES.HUMAN, 	85573},
				{eSPECIES.INSECT, 	85574},
				{eSPECIES.PLANT, 	85575},
				{eSPECIES.BEAST, 	85576},
				{eSPECIES.DRAGON, 	85577},
				{eSPECIES.INANIMATE,	85578},
				{eSPECIES.AQUATIC, 	85579},
			};

			public static string GetSpeciesString( eSPECIES species ){
				if (!speciesWords.ContainsKey (species)) {
					return string.Empty;
				}
				if ( speciesWords[species] == 0 ){
					return string.Empty;
				}
				return ConvertString(speciesWords[species]);
			}
			#endregion

			public static string ConvertString(uint id)
			{
				String strc = new String( id );
				return strc.message;
			}

			public static string Format(uint id, params object[] args)
			{
				var noFormat = ConvertString (id);
				// The looked-up message serves as the composite format template, so its {0}-style
				// placeholders are filled from args.
				return string.Format(noFormat, args);
			}


			public static string ConvertString(string id)
			{
				String strc = new String( id );
				return strc.message;
			}

			public uint string_id { get; protected set; }
			public string message { get; protected set; }

		}
	}
}
