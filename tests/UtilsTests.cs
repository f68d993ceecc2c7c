/*
 * xUnit tests that pin down the behaviour of helpers in the Utils namespace: filtering characters
 * and checking or clamping ranges in Ranges, null-tolerant equality and hash combining in
 * Comparer, caller-name lookup in Reflection, and Windows Forms timer helpers in TimerHelper. Each
 * test builds its own values, so no state is shared and test order does not matter. The timer
 * tests pump the message loop themselves with Application.DoEvents, because Tick events only
 * arrive through it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Utils;
using Xunit;

namespace Tests
{
  public class RangesTests
  {
    [Fact]
    public void RemoveNotAnumericKeepsLettersDigitsAndAllowedCharacters()
    {
      string str = "a-b!1" ;
      // With '-' allowed, only '!' is dropped, giving "a-b1", and the call is expected to report
      // that something was removed.
      Assert.True( Ranges.RemoveNotAnumeric( ref str, new char? [] { '-' } ) ) ;
      Assert.Equal( "a-b1", str ) ;
    }

    [Theory]
    [InlineData( "aZ09", true )]
    [InlineData( "a-b", true )]
    [InlineData( "a!-b", false )] // '!' was removed before the allowed '-'
    [InlineData( "a-b!", false )]
    [InlineData( "a b", false )]
    public void IsAnumericIsFalseWheneverACharacterWasRemoved( string str, bool expected )
    {
      // Every false row holds a character that is neither a letter, a digit nor '-', such as '!'
      // or a space.
      Assert.Equal( expected, Ranges.IsAnumeric( str, new char? [] { '-' } ) ) ;
    }

    [Fact]
    public void IsAnumericWithoutSpecialCharactersAllowsNone()
    {
      // A null list allows no extra characters, so the '-' counts as removed and the result is
      // false.
      Assert.False( Ranges.IsAnumeric( "a-b", null ) ) ;
    }

    [Fact]
    public void RangeExChecksValuesAndRangesInclusively()
    {
      var range = new Ranges.RangeEx< int >( 1, 5 ) ;

      Assert.True( range.IsValid() ) ;
      // Equal bounds form a valid one-value range, and only reversed bounds are invalid.
      Assert.True( new Ranges.RangeEx< int >( 3, 3 ).IsValid() ) ;
      Assert.False( new Ranges.RangeEx< int >( 5, 1 ).IsValid() ) ;

      Assert.True( range.ContainsValue( 1 ) && range.ContainsValue( 5 ) ) ;
      Assert.False( range.ContainsValue( 0 ) || range.ContainsValue( 6 ) ) ;

      // Inner shares the upper bound 5 with range, so this containment only holds because both
      // bounds are inclusive.
      var inner = new Ranges.RangeEx< int >( 2, 5 ) ;
      Assert.True( inner.IsInsideRange( range ) ) ;
      Assert.True( range.ContainsRange( inner ) ) ;
      Assert.False( range.IsInsideRange( inner ) ) ;
      Assert.False( inner.ContainsRange( range ) ) ;

      // The reversed range 4..2 is neither inside nor contained, even though its numbers lie
      // within 1..5.
      var invalid = new Ranges.RangeEx< int >( 4, 2 ) ;
      Assert.False( invalid.IsInsideRange( range ) ) ;
      Assert.False( range.ContainsRange( invalid ) ) ;
    }

    [Theory]
    [InlineData( -10.5, -5.0, true )]
    [InlineData( -5.0, -5.0, false )]
    [InlineData( 12.25, 12.25, false )]
    [InlineData( 20.0, 12.25, true )]
    public void DoubleRangeLimitsToItsBounds( double value, double expected, bool outOfRange )
    {
      // Out of range means strictly outside the bounds: -10.5 is clamped up to -5.0 and flagged,
      // while values equal to a bound pass through unflagged.
      var range = new Ranges.DoubleRange( -5.0, 12.25 ) ;

      Assert.Equal( outOfRange, range.IsOutOfRange( value ) ) ;
      Assert.Equal( expected, range.GetLimitedValue( value, out bool limited ) ) ;
      Assert.Equal( outOfRange, limited ) ;
    }

    [Fact]
    public void LimitOverloadsClampToBothBounds()
    {
      double d = 7.0 ;
      Assert.True( Ranges.Limit( ref d, 0.0, 5.0 ) ) ;
      Assert.Equal( 5.0, d ) ;
      d = 3.0 ;
      Assert.False( Ranges.Limit( ref d, 0.0, 5.0 ) ) ;
      Assert.Equal( 3.0, d ) ;

      string s = "a" ;
      // Strings clamp by their ordering: "a" sorts before "b" and is raised, "e" sorts after "d"
      // and is lowered.
      Assert.True( Ranges.Limit( ref s, "b", "d" ) ) ;
      Assert.Equal( "b", s ) ;
      s = "e" ;
      Assert.True( Ranges.Limit( ref s, "b", "d" ) ) ;
      Assert.Equal( "d", s ) ;

      // The value-returning overloads for double, ushort and int clamp the same way but return the
      // result instead of reporting a change.
      Assert.Equal( -1.5, Ranges.Limit( -7.0, -1.5, 1.5 ) ) ;
      Assert.Equal( 1.5, Ranges.Limit( 7.0, -1.5, 1.5 ) ) ;
      Assert.Equal( (ushort) 10, Ranges.Limit( (ushort) 3, (ushort) 10, (ushort) 20 ) ) ;
      Assert.Equal( (ushort) 20, Ranges.Limit( (ushort) 30, (ushort) 10, (ushort) 20 ) ) ;
      Assert.Equal( -3, Ranges.Limit( -8, -3, 3 ) ) ;
      Assert.Equal( 3, Ranges.Limit( 8, -3, 3 ) ) ;
      Assert.Equal( 2, Ranges.Limit( 2, -3, 3 ) ) ;
    }
  }

  public class ComparerTests
  {
    [Fact]
    public void EqualsSaveCallComparesPairsNullsIncluded()
    {
      // (object) null: a bare null pair binds to the params InstPair overload
      Assert.True( Utils.Comparer.EqualsSaveCall( (object) null, null ) ) ;
      Assert.False( Utils.Comparer.EqualsSaveCall( (object) null, "a" ) ) ;
      Assert.False( Utils.Comparer.EqualsSaveCall( "a", null ) ) ;
      Assert.True( Utils.Comparer.EqualsSaveCall( "a", "a" ) ) ;

      // An empty pair list counts as equal, and so does a pair of two nulls.
      Assert.True( Utils.Comparer.EqualsSaveCall() ) ;
      Assert.True( Utils.Comparer.EqualsSaveCall( new Utils.Comparer.InstPair( 1, 1 ), new Utils.Comparer.InstPair( null, null ) ) ) ;
      Assert.False( Utils.Comparer.EqualsSaveCall( new Utils.Comparer.InstPair( 1, 1 ), new Utils.Comparer.InstPair( 1, 2 ) ) ) ;
    }

    [Fact]
    public void HashCodeCalcCombinesHashCodesAndCountsNullAsZero()
    {
      // The null adds nothing, so the result is the XOR of the other hash codes; since XOR ignores
      // order, swapped arguments match and no arguments give 0.
      Assert.Equal( "a".GetHashCode() ^ 7.GetHashCode(), Utils.Comparer.HashCodeCalc( "a", null, 7 ) ) ;
      Assert.Equal( Utils.Comparer.HashCodeCalc( "a", 7 ), Utils.Comparer.HashCodeCalc( 7, "a" ) ) ;
      Assert.Equal( 0, Utils.Comparer.HashCodeCalc() ) ;
    }
  }

  public class ReflectionTests
  {
    string NameOfThisProperty { get { return Reflection.GetMyPropertyName() ; } }

    [Fact]
    public void GetMyNamesGiveTheCallersName()
    {
      Assert.Equal( nameof( GetMyNamesGiveTheCallersName ), Reflection.GetMyMethodName() ) ;
      Assert.Equal( nameof( NameOfThisProperty ), NameOfThisProperty ) ;
    }
  }

  public class TimerHelperTests
  {
    [Fact]
    public void DisableTimerTickEventOnTickStopsTheTimer()
    {
      using ( Timer timer = new Timer { Interval = 10 } )
      {
        int ticks = 0 ;
        timer.Tick += ( se, ea ) => ticks++ ;
        // This handler is added after the counter, so the first tick is counted before the timer
        // is disabled.
        timer.Tick += TimerHelper.DisableTimerTickEvent ;
        timer.Enabled = true ;

        Stopwatch sw = Stopwatch.StartNew() ;
        // Wait for the first tick for at most five seconds, so a tick that never comes cannot hang
        // the test.
        while ( ticks == 0 && sw.ElapsedMilliseconds < 5000 )
        {
          Application.DoEvents() ;
        }
        // more time for a second tick, which must not come
        while ( sw.ElapsedMilliseconds < 200 )
        {
          Application.DoEvents() ;
        }

        Assert.Equal( 1, ticks ) ;
        Assert.False( timer.Enabled ) ;
      }
    }

    [Fact]
    public void RestartTimerAtFullIntervallLeavesTheTimerRunning()
    {
      using ( Timer timer = new Timer { Interval = 250 } )
      {
        // The timer starts disabled; after the restart it must be running with its interval
        // unchanged.
        TimerHelper.RestartTimerAtFullIntervall( timer ) ;

        Assert.True( timer.Enabled ) ;
        Assert.Equal( 250, timer.Interval ) ;
      }
    }
  }
}
