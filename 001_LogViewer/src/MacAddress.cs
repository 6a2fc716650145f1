using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;

namespace LogViewer
{
	/// <summary>
	/// MAC address type
	/// </summary>
	[Serializable()]
	public class MacAddress : IXmlSerializable, IEquatable<MacAddress>, IComparable<MacAddress>, IComparable
	{
		#region " Private Members "

		/// <summary>
		/// The address sits in the low 48 bits with the first octet in bits 40–47. For example,
		/// 00:00:91:00:00:00 is 0x000091000000.
		/// </summary>
		public UInt64 i64;

		#endregion

		#region " Public Fields "

		/// <summary>
		/// Built on first use and shared by all instances.
		/// </summary>
		protected static Regex formatCheckRegex;

		#endregion

		#region " Constructor / Destructor "

		public MacAddress()
		{
			i64 = 0;
		}

		public MacAddress( ulong value )
		{
			i64 = value;
		}

		public MacAddress( string MacAddrString )
		{
			// A string that fails the format check leaves the value at 0.
			ConvertFromString( MacAddrString );
		}

		#endregion

		#region " Public Methods "

		/// <summary>
		/// Get value of MacAddress type as long.
		/// </summary>
		/// <returns>MacAddress long value</returns>
		public long GetLong()
		{
			// Clears the sign bit. A 48-bit address is returned unchanged.
			return ( long )( i64 & 0x7FFFFFFFFFFFFFFF );
		}

		/// <summary>
		/// Convert from byte array to MacAddress type.
		/// </summary>
		/// <param name="Buffer">byte array</param>
		/// <param name="Offset">top offset of target byte in byte array</param>
		public void ConvertFromByteArray( byte[] Buffer, int Offset )
		{
			// Reads six bytes in network order starting at Offset. For example, 00 00 91 00 00 00
			// gives 0x000091000000.
			i64 = ( ( ulong )Buffer [ Offset + 0 ] << 40 ) +
				  ( ( ulong )Buffer [ Offset + 1 ] << 32 ) +
				  ( ( ulong )Buffer [ Offset + 2 ] << 24 ) +
				  ( ( ulong )Buffer [ Offset + 3 ] << 16 ) +
				  ( ( ulong )Buffer [ Offset + 4 ] <<  8 ) +
				  ( ( ulong )Buffer [ Offset + 5 ] <<  0 );
		}

		/// <summary>
		/// Convert from MacAddress type to byte array.
		/// </summary>
		/// <param name="Buffer">byte array</param>
		/// <param name="Offset">top offset of target byte in byte array</param>
		public void ConvertToByteArray( byte[] Buffer, int Offset )
		{
			Buffer [ Offset + 0 ] = ( byte )( ( i64 >> 40 ) & 0xFF );
			Buffer [ Offset + 1 ] = ( byte )( ( i64 >> 32 ) & 0xFF );
			Buffer [ Offset + 2 ] = ( byte )( ( i64 >> 24 ) & 0xFF );
			Buffer [ Offset + 3 ] = ( byte )( ( i64 >> 16 ) & 0xFF );
			Buffer [ Offset + 4 ] = ( byte )( ( i64 >>  8 ) & 0xFF );
			Buffer [ Offset + 5 ] = ( byte )( ( i64 >>  0 ) & 0xFF );
		}

		/// <summary>
		/// Convert from MacAddress type to string. (ex: "00:00:91:00:00:00")
		/// </summary>
		/// <returns>string representation of MacAddress type</returns>
		public override string ToString()
		{
			return ( string.Format( "{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
			                        ( i64 >> 40 ) & 0xFF,
			                        ( i64 >> 32 ) & 0xFF,
			                        ( i64 >> 24 ) & 0xFF,
			                        ( i64 >> 16 ) & 0xFF,
			                        ( i64 >>  8 ) & 0xFF,
			                        ( i64 >>  0 ) & 0xFF ) );
		}

		/// <summary>
		/// Convert from MacAddress type to string without ':'. (ex: "000091000000")
		/// </summary>
		/// <returns>string representation of MacAddress type</returns>
		public string ToStringWithoutSeparator()
		{
			return ( string.Format( "{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
			                        ( i64 >> 40 ) & 0xFF,
			                        ( i64 >> 32 ) & 0xFF,
			                        ( i64 >> 24 ) & 0xFF,
			                        ( i64 >> 16 ) & 0xFF,
			                        ( i64 >>  8 ) & 0xFF,
			                        ( i64 >>  0 ) & 0xFF ) );
		}

		/// <summary>
		/// Check s format.
		/// </summary>
		/// <param name="s">string to check</param>
		/// <returns>validity of format</returns>
		public static bool CheckStringFormat( string s )
		{
			if( formatCheckRegex == null )
			{
				// Accepts six hex pairs, each optionally followed by ':', '-' or whitespace.
				// Examples: "00:00:91:00:00:00", "00-00-91-00-00-00" and "000091000000".
				formatCheckRegex = new Regex( @"^([0-9A-F]{2}[:\-\s]?){6}$",
				                        RegexOptions.IgnoreCase );
			}

			return formatCheckRegex.IsMatch( s );
		}

		/// <summary>
		/// Convert from string to MacAddress type.
		/// </summary>
		/// <param name="MacAddrString">MAC address string</param>
		public bool ConvertFromString( string MacAddrString )
		{
			// On a format mismatch, i64 is left unchanged.
			if( !CheckStringFormat( MacAddrString ) )
			{
				return false;
			}

			char[] delimiter = { ':', ' ', '-', '\t' };
			// Joining the pieces leaves twelve hex digits. If the parse fails, TryParse sets i64
			// to 0.
			return ulong.TryParse( string.Join( null, MacAddrString.Split( delimiter ) ),
			                            System.Globalization.NumberStyles.HexNumber,
			                            null,
			                            out this.i64 );
		}

		public override int GetHashCode()
		{
			return this.i64.GetHashCode();
		}

		/// <summary>
		/// resultMac is null whenever false is returned.
		/// </summary>
		public static bool TryParse( string s, out MacAddress resultMac )
		{
			MacAddress mac = new MacAddress();
			if( mac.ConvertFromString( s ) )
			{
				resultMac = mac;
				return true;
			}
			else
			{
				resultMac = null;
				return false;
			}
		}

		#region IXmlSerializable メンバ

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml( XmlReader reader )
		{
			ConvertFromString( reader.ReadElementContentAsString() );
		}

		/// <summary>
		/// Writes the form without separators. ConvertFromString accepts that form, so ReadXml
		/// reads it back to the same value.
		/// </summary>
		public void WriteXml( XmlWriter writer )
		{
			writer.WriteString( ToStringWithoutSeparator() );
		}

		#endregion
		
		#region " Override Methods "

		public override bool Equals( object obj )
		{
			MacAddress other = obj as MacAddress;
			if( other == null )
				return false;
				
			return this.Equals( other );
		}
		
		#endregion

		#region IEquatable<MacAddress> メンバ

		/// <summary>
		/// Equality, ordering and the hash code all use the numeric value alone.
		/// </summary>
		public bool Equals( MacAddress other )
		{
			return other != null && this.i64 == other.i64;
		}

		public int CompareTo( MacAddress other )
		{
			return i64.CompareTo( other.i64 );
		}

		#endregion

		#region IComparable メンバ

		public int CompareTo( object obj )
		{
			// Null or a non-MacAddress object compares as smaller than any MacAddress.
			MacAddress other = obj as MacAddress;
			if( other == null )
				return 1;

			return this.CompareTo( other );
		}

		#endregion

		#endregion
	}
}
