/*
 * Reads a CSV text asset into a header map and a list of row cell arrays, then lets callers walk
 * the rows with a cursor and read cells by column name as typed values. Call LoadTable first, then
 * read with the To methods while NowLine is on a row, and advance with MoveNextLine. The typed
 * readers return 0 for an empty or unknown cell, and they log a warning and return 0 for a cell
 * that cannot be parsed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace LANRIVEX {
	namespace Tables {
		public class TableCSVLoader {

			/// <summary>
			/// File name without extension, used only to prefix log messages; it stays null when
			/// the TextAsset overload is called directly.
			/// </summary>
			string loadFileName;
			public TableCSVLoader() {
				this.headerColumns = new Dictionary<string, int> ();
				this.cellcodes = new List<string[]> ();
			}

			public Dictionary<string ,int> headerColumns
			{
				get; private set;
			}
			public List<string[]> cellcodes
			{
				get; protected set;
			}


			/// <summary>
			/// Returns false, after logging, only when the asset cannot be loaded.
			/// </summary>
			public bool LoadTable( string filepath ){

				this.loadFileName = Path.GetFileNameWithoutExtension (filepath);

				var textAsset = DataloadManager.LoadAsTextAsset(filepath, false);
				if( textAsset == null) {
					TriLogger.LogError("Text loading failure: " + filepath);
					return false;
				}
				return LoadTable (textAsset);
			}


			/// <summary>
			/// Rows are appended to cellcodes and header entries are overwritten, so calling this
			/// twice on one loader accumulates rows from both assets.
			/// </summary>
			public bool LoadTable( TextAsset textAsset ){
				var split1 = textAsset.text.Split (new char[] {'\n'});
					
				for (int i = 0; i < split1.Length; i++ ){
					// Every space, tab and carriage return is stripped, so no cell value can
					// contain a space.
					string line  = split1[i].Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
					string[] split2 = line.Split(new char[]{ ','});

					// Lines with no comma, including blank lines, are skipped, and this applies to
					// the header line as well.
					if ( split2.Length >= 2)
					{
						// about header
						if ( i == 0 ){
							// Removes every // in the header, so a header beginning //id maps id
							// to column 0; a repeated name keeps its last index.
							var splitheader = line.Replace("//", string.Empty).Split(new char[]{ ','});
							int j = 0;
							foreach( var v in splitheader){
								this.headerColumns[v] = j++; 
							}
						}else{

							// Only the first cell is checked, and it must be exactly // or + for
							// the row to be skipped.
							if ( split2[0] == "//" || split2[0] == "+" )
							{
								continue; // column Information or comment
							}
							cellcodes.Add( split2 );
						}
					}
				}
				return true;
			}

			public int NowLine{ get; protected set;}
			public int Count{ get { return this.cellcodes.Count; }}
			/// <summary>
			/// Advances unless already past the end, and returns true once done. With 3 rows,
			/// NowLine goes from 0 to 1 (false), from 1 to 2 (false) and from 2 to 3 (true), so a
			/// loop that reads the current row and then calls this stops after the last row.
			/// </summary>
			public bool MoveNextLine(){
				if (!IsDone()) {
					++NowLine;
				}
				return IsDone ();
			}

			public bool IsDone(){
				return ( this.cellcodes.Count <= this.NowLine );
			}

			/// <summary>
			/// Returns an empty string past the end or for an unknown column, but logs a warning
			/// only in the unknown-column case.
			/// </summary>
			public string ToString( string column ){
				if (IsDone()) {
					return string.Empty;
				}

				if (this.headerColumns.ContainsKey (column)) {
					return this.cellcodes [NowLine] [this.headerColumns [column]];
				}else {
					TriLogger.LogWarning( this.loadFileName + "column not found : column(" + column + ")" );
				}
				
				return string.Empty;
			}

			public uint ToUint( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					uint val;
					// A negative or out-of-range number also fails TryParse and falls through to
					// the warning; the other typed readers behave the same way for their own
					// types.
					if (uint.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0;
			}
			public int ToInt( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					int val;
					if (int.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0;
			}

			public float ToFloat( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					float val;
					if (float.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0.0f;
			}

			public ushort ToUShort( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					ushort val;
					if (ushort.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0;
			}

			public short ToShort( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					short val;
					if (short.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0;
			}

			public byte ToByte( string column ){
				string str = ToString (column);
				if (!string.IsNullOrEmpty (str)) {
					byte val;
					if (byte.TryParse (str, out val)) {
						return val;
					} else {
						TriLogger.LogWarning( this.loadFileName + "param error : " + str + " column(" + column + ") line(" + NowLine + ")" );
					}
				}
				return 0;
			}

		}
	}
}
