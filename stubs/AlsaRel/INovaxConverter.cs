// Stand-in for the maker's AlsaRel class library, which can't be had here: only what zaldaVia calls.
namespace AlsaRel {
  /// <summary>a value that is sent to and read from the device as bytes</summary>
  public interface INovaxConverter {
    int ByteBuffSize { get; }
    byte[] ToByteBuff();
    /// <summary>reads the value from buff at startIndex; returns an ErrorsNovax, never null</summary>
    object FromByteBuff(byte[] buff, int startIndex);
  }
}
