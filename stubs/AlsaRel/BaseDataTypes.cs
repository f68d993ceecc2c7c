// Stand-in for the maker's AlsaRel class library, which can't be had here: only what zaldaVia calls.
namespace AlsaRel {
  using System;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// the protocol's data types, nested so that a derived class uses them by name;
  /// each converts its value to and from bytes, little-endian
  /// </summary>
  public class BaseDataTypes {

    static ErrorsNovax CheckFits(byte[] buff, int startIndex, int size) {
      bool fits = buff != null && startIndex >= 0 && buff.Length - startIndex >= size;
      return fits ? new ErrorsNovax() : new ErrorsNovax(ErrorsNovax.ErrProt.BuffTooShort);
    }

    /// <summary>a whole number as wide as T (byte, sbyte, Int16, UInt16, Int32, UInt32, Int64)</summary>
    public class Numeric<T> : INovaxConverter {
      public T Value { get; set; }

      public T Get0Val() {
        return default(T);
      }

      public int ByteBuffSize {
        get { return Buffer.ByteLength(new T[1]); }
      }

      public byte[] ToByteBuff() {
        long raw = Convert.ToInt64(Value);
        byte[] buff = new byte[ByteBuffSize];
        for (int i = 0; i < buff.Length; i++) {
          buff[i] = (byte)(raw >> (8 * i));
        }
        return buff;
      }

      public object FromByteBuff(byte[] buff, int startIndex) {
        int size = ByteBuffSize;
        ErrorsNovax ec = CheckFits(buff, startIndex, size);
        if (ec.IsOk) {
          long raw = 0;
          for (int i = size - 1; i >= 0; i--) {
            raw = (raw << 8) | buff[startIndex + i];
          }
          // a signed type gets the sign of its highest bit
          bool signed = new[] { typeof(sbyte), typeof(short), typeof(int), typeof(long) }.Contains(typeof(T));
          int shift = 64 - 8 * size;
          Value = (T)Convert.ChangeType(signed ? (raw << shift) >> shift : raw, typeof(T));
        }
        return ec;
      }
    }

    /// <summary>a fixed number of values back to back; the caller may put the items in after creating it</summary>
    public class NovaxArray<T> : INovaxConverter where T : INovaxConverter {
      protected readonly T[] items;

      public NovaxArray(int length) {
        items = new T[length];
      }

      public T this[int i] {
        get { return items[i]; }
        set { items[i] = value; }
      }

      public int Length {
        get { return items.Length; }
      }

      public int ByteBuffSize {
        get { return items.Sum(item => item.ByteBuffSize); }
      }

      public byte[] ToByteBuff() {
        return items.SelectMany(item => item.ToByteBuff()).ToArray();
      }

      public object FromByteBuff(byte[] buff, int startIndex) {
        ErrorsNovax ec = new ErrorsNovax();
        for (int i = 0; i < items.Length && ec.IsOk; i++) {
          ec = (ErrorsNovax)items[i].FromByteBuff(buff, startIndex);
          startIndex += items[i].ByteBuffSize;
        }
        return ec;
      }
    }

    public class NumericArray<T> : NovaxArray<Numeric<T>> {
      public NumericArray(int length) : base(length) {
        for (int i = 0; i < length; i++) {
          items[i] = new Numeric<T>();
        }
      }

      public Numeric<T>[] Value {
        get { return items; }
      }

      public T[] ToArray() {
        return items.Select(item => item.Value).ToArray();
      }

      /// <summary>takes the first Length values</summary>
      public void FromArray(T[] values) {
        for (int i = 0; i < items.Length; i++) {
          items[i].Value = values[i];
        }
      }
    }

    /// <summary>ASCII text in a field of fixed size, padded with zero bytes</summary>
    public class STRf : INovaxConverter {
      public STRf(int size) {
        ByteBuffSize = size;
        Value = "";
        ExceptionIfTooLong = true;
      }

      public string Value { get; set; }

      /// <summary>a text longer than the field throws when it is converted; if false, it is cut</summary>
      public bool ExceptionIfTooLong { get; set; }

      public int ByteBuffSize { get; private set; }

      public byte[] ToByteBuff() {
        byte[] text = Encoding.ASCII.GetBytes(Value ?? "");
        if (text.Length > ByteBuffSize && ExceptionIfTooLong) {
          throw new InvalidOperationException($"\"{Value}\" is longer than its field of {ByteBuffSize} bytes");
        }
        byte[] buff = new byte[ByteBuffSize];
        Array.Copy(text, buff, Math.Min(text.Length, buff.Length));
        return buff;
      }

      /// <summary>the text up to the first zero byte of the field</summary>
      public object FromByteBuff(byte[] buff, int startIndex) {
        ErrorsNovax ec = CheckFits(buff, startIndex, ByteBuffSize);
        if (ec.IsOk) {
          int end = Array.IndexOf(buff, (byte)0, startIndex, ByteBuffSize);
          Value = Encoding.ASCII.GetString(buff, startIndex, (end < 0 ? startIndex + ByteBuffSize : end) - startIndex);
        }
        return ec;
      }
    }

    /// <summary>
    /// a date and time in 8 bytes: year since 2000, month, day, hour, minute,
    /// two reserved bytes (5 and 6), second
    /// </summary>
    public class T_DATIM : INovaxConverter {
      readonly byte[] bytes = new byte[8];

      public DateTime GetDateTime() {
        return new DateTime(2000 + bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[7]);
      }

      public int ByteBuffSize {
        get { return bytes.Length; }
      }

      public byte[] ToByteBuff() {
        return (byte[])bytes.Clone();
      }

      public object FromByteBuff(byte[] buff, int startIndex) {
        ErrorsNovax ec = CheckFits(buff, startIndex, bytes.Length);
        if (ec.IsOk) {
          Array.Copy(buff, startIndex, bytes, 0, bytes.Length);
        }
        return ec;
      }
    }

    /// <summary>one byte, not 0 for true</summary>
    public class BOOLEAN : INovaxConverter {
      public bool Value { get; set; }

      public int ByteBuffSize {
        get { return 1; }
      }

      public byte[] ToByteBuff() {
        return new byte[] { (byte)(Value ? 1 : 0) };
      }

      public object FromByteBuff(byte[] buff, int startIndex) {
        ErrorsNovax ec = CheckFits(buff, startIndex, 1);
        if (ec.IsOk) {
          Value = buff[startIndex] != 0;
        }
        return ec;
      }
    }
  }
}
