// Stand-in for the maker's AlsaRel class library, which can't be had here: only what zaldaVia calls.
namespace AlsaRel {
  using System;

  /// <summary>result of a call to the library or the device; a status byte from the device is kept as its number</summary>
  [Serializable]
  public class ErrorsNovax {

    /// <summary>the protocol's own errors; numbers above the byte range, so they never meet a device status</summary>
    public enum ErrProt {
      OK = 0,
      /// <summary>no device to talk to</summary>
      NoDevice = 0x100,
      /// <summary>the reply is longer or shorter than asked for</summary>
      ReplyLength = 0x101,
      /// <summary>the buffer holds fewer bytes than the value needs</summary>
      BuffTooShort = 0x102,
      /// <summary>the reply is not a whole number of tCalRefData records</summary>
      RetBufLenOL_GetRefCompHumAll = 0x103
    }

    Enum errorCode = ErrProt.OK;

    public ErrorsNovax() {
    }

    public ErrorsNovax(Enum ErrorCode) {
      errorCode = ErrorCode;
    }

    public virtual Enum ErrorCode {
      get { return errorCode; }
      protected set { errorCode = value; }
    }

    /// <summary>the stored code as a number, whatever a subclass makes of ErrorCode</summary>
    public int ErrorCodeAsInt {
      get { return Convert.ToInt32(errorCode); }
    }

    public bool IsOk {
      get { return ErrorCodeAsInt == 0; }
    }

    public object LastObjectInfo { get; protected set; }
  }
}
