namespace zaldaVia {
  using System.Collections.Generic;
  using System.Linq;
  using AlsaRel;

  /// <summary>
  /// Does the byte conversion of a record type: the record registers its fields in record order,
  /// and the helper converts them back to back.
  /// </summary>
  public class CustomNovaxTypeHelper {
    readonly List<INovaxConverter> properties = new List<INovaxConverter>();

    /// <summary>
    /// adds the next field of the record and returns it, typed as given
    /// </summary>
    public T RegNewProperty<T>(T property) where T : INovaxConverter {
      properties.Add(property);
      return property;
    }

    /// <summary>
    /// read when asked for, so a field may get its content after it was registered
    /// </summary>
    public int ByteBuffSize {
      get { return properties.Sum(p => p.ByteBuffSize); }
    }

    public byte[] ToByteBuff() {
      return properties.SelectMany(p => p.ToByteBuff()).ToArray();
    }

    /// <summary>
    /// reads the fields in order from startIndex and stops at the first error
    /// </summary>
    /// <returns>ErrorsProf</returns>
    public object FromByteBuff(byte[] buff, int startIndex) {
      ErrorsProf ec = new ErrorsProf();
      foreach (INovaxConverter property in properties) {
        ec = new ErrorsProf((ErrorsNovax)property.FromByteBuff(buff, startIndex));
        if (!ec.IsOk) {
          break;
        }
        startIndex += property.ByteBuffSize;
      }
      return ec;
    }
  }
}
