/*
 * Extends the non-generic ArrayList with a JSON writer that wraps elements in brackets, separated
 * by commas. Each element is written by a nested list's own ToJson, by a public ToJson method
 * found through reflection, or otherwise by MiniJSON's Json.Serialize.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Reflection;
using MiniJSON;

namespace Damage
{
    [NotConvertRuby]
	public class ArrayList : System.Collections.ArrayList
	{
		public ArrayList() : base()
		{
		}

		public string ToJson(params object[] a)
		{
			var sb = new StringBuilder();
			sb.Append( "[" );
			var c = this.Count;
			for(var i=0; i<c; i++)
			{
				var o = this[ i ];
				var t = o == null ? null : o.GetType();
				if( t == typeof( ArrayList ) )
				{
					sb.Append( ( o as ArrayList ).ToJson( null ) );
				}
				else
				{
					var m = t == null ? null : t.GetMethod( "ToJson" );
					if( m == null )
					{
						sb.Append( Json.Serialize( o ) );
					}
					else
					{
						// The one-slot array passes a single null argument, so the ToJson found
						// must accept exactly one parameter.
						sb.Append( m.Invoke( o, new object[1] ) );
					}
				}
				if( i != c-1 ){ sb.Append( "," ); }
			}
			sb.Append( "]" );
			return sb.ToString();
		}
	}
}
