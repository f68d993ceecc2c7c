using System;

namespace Utils
{
  /// <summary>
  /// Comparer-Methoden
  /// </summary>
  public static class Comparer
  {
    #region Nested Types

    public class InstPair
    {
      public InstPair( object Inst1, object Inst2 )
      {
        this.Inst1 = Inst1;
        this.Inst2 = Inst2;
      }
      public object Inst1 { get; set; }
      public object Inst2 { get; set; }
    }

    #endregion Nested Types


    /// <summary>
    /// Returns true for an empty list and stops at the first unequal pair; a null pair element
    /// throws.
    /// </summary>
    public static bool EqualsSaveCall( params InstPair [] instPairs )
    {
      foreach( var instPair in instPairs )
      {
        if ( ! EqualsSaveCall( instPair.Inst1, instPair.Inst2 ) )
        {
          return false;
        }
      }

      return true;
    }


    /// <summary>
    /// liefert exakt das erwartete Ergebnis also auch <code>true</code> wenn beide Instanze null sind
    /// </summary>
    /// <param name="inst1">erste Instanz</param>
    /// <param name="inst2">zweite Instanz</param>
    /// <returns><code>inst1.Equals(inst2) || (inst1 == null && inst2 == null)</code></returns>
    public static bool EqualsSaveCall( object inst1, object inst2 )
    {
      // If inst1 is null, the result is true only when inst2 is also null.
      return inst1?.Equals(inst2) ?? (inst2 == null);
    }

    public static int GetHashCodeEx( object o )
    {
      // Null maps to 0.
      return o?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Gibt einen Hashcode für die übergebenen Objekte zurück
    /// </summary>
    /// <param name="obj">beliebige Anzahl von Objekten</param>
    public static int HashCodeCalc( params object [] obj )
    {
      int hc = 0 ;

      foreach( var o in obj )
      {
        // XOR ignores order, so (a, b) and (b, a) hash alike, and two equal values cancel to 0.
        hc ^= Comparer.GetHashCodeEx( o );
      }

      return hc;
    }
  } // class Comparer
}
