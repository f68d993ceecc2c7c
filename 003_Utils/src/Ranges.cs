using System;
using System.Text;
using System.Collections.Generic;

namespace Utils
{
  public static class Ranges
  {
    /// <summary>
    /// Keeps ASCII letters and digits plus any character listed in spezChars. Example: "a-b!" with
    /// spezChars { '-' } gives "a-b" and returns true.
    /// </summary>
    public static bool RemoveNotAnumeric( ref string str, char? [] spezChars )
    {
      bool Correction = false ;

      // Initial capacity only; longer input still works, the builder grows as needed.
      StringBuilder sb = new StringBuilder( 255 ) ;

      foreach( Char Ch in str )
      {
        if ( Ch >= 'A' && Ch <= 'Z' || Ch >= 'a' && Ch <= 'z' || Ch >= '0' && Ch <= '9' )
        {
          sb.Append( Ch ) ;
        }
        else
        {
          // Any other character marks a correction unless it is found in spezChars below.
          bool removed = true ;

          if ( spezChars != null )
          {
            foreach( var Sch in spezChars )
            {
              // A null entry in spezChars makes this cast throw InvalidOperationException.
              if ( Ch == (char) Sch )
              {
                sb.Append( Ch ) ;
                removed = false ;
                break ;
              }
            }
          }
          Correction |= removed ;
        }
      }
      // The caller's string is always replaced, even when nothing was removed.
      str = sb.ToString() ;

      return Correction ;
    }
    
    public static bool IsAnumeric( string str, char? [] spezChars ) 
    {
      // Works on a local copy of str, so the caller's string is not changed.
      return ! RemoveNotAnumeric( ref str, spezChars ) ;
    }



    #region start RangeEx


    #region start

    public class RangeEx< T > where T : IComparable< T >
    {
      public RangeEx() { }

      public RangeEx( T Minimum, T Maximum )
      {
        this.Minimum = Minimum ;
        this.Maximum = Maximum ;
      }

      public T Minimum { get ; set ; }
      public T Maximum { get ; set ; }


      public override string ToString()
      {
        return $"[{Minimum} - {Maximum}]" ;
      
      }
      public bool IsValid()
      {
        // A range with Minimum equal to Maximum counts as valid; null Minimum throws for reference
        // types.
        return Minimum.CompareTo( Maximum ) <= 0 ;
      }

      public bool ContainsValue( T value )
      {
        // Both bounds are inclusive. Example: [1 - 5] contains 1 and 5, but not 6.
        return(Minimum.CompareTo( value ) <= 0) && ( value.CompareTo( Maximum )     <= 0 ) ;
      }

      public bool IsInsideRange( RangeEx< T > range )
      {
        // True when this range lies within range; both ranges must be valid.
        return IsValid() && range.IsValid() && range.ContainsValue( Minimum ) && range.ContainsValue( Maximum ) ;
      }

      public bool ContainsRange( RangeEx< T > range )
      {
        // The inverse of IsInsideRange: true when range lies within this range.
        return IsValid() && range.IsValid() && ContainsValue( range.Minimum ) && ContainsValue( range.Maximum ) ;
      }

    }

    #endregion start

    #region Range 

    /// <summary>
    /// Base class for range objects.
    /// </summary>
    public abstract class Range< T >
    {
      public abstract bool IsOverflow( T value ) ;
      public abstract bool IsUnderflow( T value ) ;
      /// <summary>
      /// Implementations set limited to true when value was moved to a bound.
      /// </summary>
      public abstract T GetLimitedValue( T value, out bool limited ) ;


      /// <summary>
      /// Gets or sets the value of the upper bound of the range.
      /// </summary>
      /// <value>The value of the upper bound of the range.</value>
      public T MaxValue { get ; set ; }

      /// <summary>
      /// Gets or sets the value of the lower bound of the range.
      /// </summary>
      /// <value>The value of the lower bound of the range.</value>
      public T MinValue { get ; set ; }

      /// <summary>
      /// Returns <see langword="true"/> if the input is outside the allowed range; otherwise, returns <see langword="false"/> if the input is inside the allowed range.
      /// </summary>
      /// <param name="value">The value to test.</param>
      /// <returns><see langword="true"/> if the input is outside the allowed range; otherwise, <see langword="false"/>.</returns>
      public bool IsOutOfRange( T value )
      {
        return IsOverflow( value ) || IsUnderflow( value ) ;
      }

      /// <summary>
      /// This method checks to see if the <paramref name="value" /> fits into the
      /// bounds of the respective range object.  If the <paramref name="value" /> does
      /// not fit then the corresponding range bound is returned.  If the <paramref name="value" /> does fit then <paramref name="value" /> is
      /// returned.
      /// </summary>
      /// <param name="value">The value to limit.</param>
      /// <returns>The limited <paramref name="value" />, or <paramref name="value" /> if it was not limited.</returns>
      public T GetLimitedValue( T value )
      {
        // The discard drops the flag for callers that only need the value.
        return GetLimitedValue( value, out _ ) ;
      }
    }


    public class DoubleRange : Range< double >
    {

      #region Constructors Standard

      public DoubleRange()
      {
      }

      public DoubleRange( double MinValue, double MaxValue ) : this()
      {
        this.MinValue = MinValue ;
        this.MaxValue = MaxValue ;
      }

      #endregion Constructors Standard


      #region IsOverflow

      public override bool IsOverflow( double value )
      {
        return value > MaxValue ;
      }

      #endregion IsOverflow

      #region IsUnderflow

      public override bool IsUnderflow( double value )
      {
        return value < MinValue ;
      }

      #endregion IsUnderflow


      #region GetLimitedValue

      public override double GetLimitedValue( double value, out bool limited )
      {
        double limitedValue = value ;

        // The value is only passed to Begrenzen when it is out of range; in-range values are
        // returned unchanged.
        limited = IsOutOfRange( value ) ;

        if ( limited )
        {
          // Argument order here is value, upper bound, lower bound, the reverse of Limit.
          Conv.Begrenzen( ref limitedValue, MaxValue, MinValue ) ; // valRef, hiLimit, loLimit
        }

        return limitedValue ;
      }

      #endregion GetLimitedValue

    }

    #endregion Range 

    #region C# Limit


    /// <summary>
    /// Clamps in place and reports whether the value changed. Example: 7 with limits 0 to 5 becomes
    /// 5 and returns true.
    /// </summary>
    public static bool Limit( ref double valRef, double loLimit, double hiLimit )
    {
      bool limited = false ;

      // The lower bound is checked first, so if loLimit exceeds hiLimit the result is loLimit for
      // low values. NaN fails both comparisons and is returned unchanged.
      if ( valRef < loLimit )
      {
        valRef = loLimit ;
        limited = true ;
      }
      else if ( valRef > hiLimit )
      {
        valRef = hiLimit ;
        limited = true ;
      }

      return limited ;
    }
    public static bool Limit< T >( ref T valRef, T loLimit, T hiLimit )
    {
      bool limited = false ;

      // Comparer<T>.Default sorts null below any value, so a null valRef is raised to loLimit.
      if ( Comparer< T >.Default.Compare( valRef, loLimit ) < 0 )
      {
        valRef = loLimit ;
        limited = true ;
      }
      else if ( Comparer< T >.Default.Compare( valRef, hiLimit ) > 0 )
      {
        valRef = hiLimit ;
        limited = true ;
      }

      return limited ;
    }

    public static double Limit( double val, double loLimit, double hiLimit )
    {
      if ( val < loLimit )
      {
        val = loLimit ;
      }
      else if ( val > hiLimit )
      {
        val = hiLimit ;
      }

      return val ;
    }

    public static ushort Limit( ushort val, ushort loLimit, ushort hiLimit )
    {
      if ( val < loLimit )
      {
        val = loLimit ;
      }
      else if ( val > hiLimit )
      {
        val = hiLimit ;
      }

      return val ;
    }

    public static int Limit( int val, int loLimit, int hiLimit )
    {
      if ( val < loLimit )
      {
        val = loLimit ;
      }
      else if ( val > hiLimit )
      {
        val = hiLimit ;
      }

      return val ;
    }

    #endregion limit
    #endregion start RangeEx



  }
}
