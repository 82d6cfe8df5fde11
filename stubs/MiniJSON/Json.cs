// Stand-in for the MiniJSON library (MiniJSON.Json), written over System.Text.Json.
// Deserialize gives Dictionary<string,object>, List<object>, long, double, string, bool and null;
// Serialize takes those (and the other plain numbers, IDictionary and IList) back to JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>JSON text to objects; null for null or text that is not JSON.</summary>
		public static object Deserialize( string json )
		{
			if( json == null ) {
				return null;
			}
			try {
				using( JsonDocument doc = JsonDocument.Parse( json, new JsonDocumentOptions { AllowTrailingCommas = true } ) ) {
					return ToObject( doc.RootElement );
				}
			} catch( JsonException ) {
				return null;
			}
		}

		static object ToObject( JsonElement e )
		{
			switch( e.ValueKind ) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach( JsonProperty p in e.EnumerateObject() ) {
					dict[p.Name] = ToObject( p.Value );
				}
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach( JsonElement item in e.EnumerateArray() ) {
					list.Add( ToObject( item ) );
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				// A number without fraction or exponent is a long, any other a double.
				string raw = e.GetRawText();
				long l;
				if( raw.IndexOfAny( new[] { '.', 'e', 'E' } ) < 0 && e.TryGetInt64( out l ) ) {
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>Objects to JSON text.</summary>
		public static string Serialize( object obj )
		{
			using( var stream = new MemoryStream() ) {
				using( var writer = new Utf8JsonWriter( stream ) ) {
					Write( writer, obj );
				}
				return Encoding.UTF8.GetString( stream.ToArray() );
			}
		}

		static void Write( Utf8JsonWriter w, object value )
		{
			switch( value ) {
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue( s ); break;
			case bool b: w.WriteBooleanValue( b ); break;
			case char c: w.WriteStringValue( c.ToString() ); break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach( DictionaryEntry entry in dict ) {
					w.WritePropertyName( entry.Key.ToString() );
					Write( w, entry.Value );
				}
				w.WriteEndObject();
				break;
			case IList list:
				w.WriteStartArray();
				foreach( object item in list ) {
					Write( w, item );
				}
				w.WriteEndArray();
				break;
			case float f: w.WriteNumberValue( f ); break;
			case double d: w.WriteNumberValue( d ); break;
			case decimal m: w.WriteNumberValue( m ); break;
			case ulong ul: w.WriteNumberValue( ul ); break;
			case sbyte or byte or short or ushort or int or uint or long:
				w.WriteNumberValue( Convert.ToInt64( value ) ); break;
			default: w.WriteStringValue( value.ToString() ); break;
			}
		}
	}
}
