using System;
using System.Text;

namespace Utils
{
  /// <summary>
  /// Conversions between the sensor's raw values and the values the callers work with
  /// </summary>
  public static class Conv
  {
    /// <summary>
    /// Clamps in place; the upper bound comes first, the reverse of Ranges.Limit.
    /// </summary>
    public static bool Begrenzen( ref double valRef, double hiLimit, double loLimit )
    {
      return Ranges.Limit( ref valRef, loLimit, hiLimit ) ;
    }

    /// <summary>
    /// Rounds to the nearest whole number, so 0.29 * 100 (28.999999999999996) gives 29, and holds
    /// the result within the Int16 range.
    /// </summary>
    public static Int16 DoubleToInt16( this double value )
    {
      return (Int16) Ranges.Limit( Math.Round( value, MidpointRounding.AwayFromZero ), Int16.MinValue, Int16.MaxValue ) ;
    }

    public static int [] Int16ArrToIntArr( this Int16 [] arr )
    {
      return Array.ConvertAll( arr, x => (int) x ) ;
    }

    public static Int16 [] IntArrToInt16Arr( this int [] arr )
    {
      return Array.ConvertAll( arr, x => (Int16) x ) ;
    }

    /// <summary>
    /// True when bit number <paramref name="bit"/> (0 is the lowest) is set.
    /// </summary>
    public static bool GetBit( this uint value, int bit )
    {
      return ( value & ( 1u << bit ) ) != 0 ;
    }

    public static bool IsNumeric( char c )
    {
      return c >= '0' && c <= '9' ;
    }

    /// <summary>
    /// The ASCII text up to the first zero byte, at most maxLength characters.
    /// </summary>
    public static string StringASCIIFromByteArr( byte [] buff, int maxLength )
    {
      int length = Math.Min( buff.Length, maxLength ) ;
      int zero = Array.IndexOf( buff, (byte) 0, 0, length ) ;

      return Encoding.ASCII.GetString( buff, 0, zero < 0 ? length : zero ) ;
    }
  }
}
